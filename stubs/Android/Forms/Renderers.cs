// Stand-in for Xamarin.Forms' Android renderer base types (Xamarin.Forms.Platform.Android).
using System;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public interface IVisualElementRenderer : IRegisterable
	{
		void SetElement(VisualElement element);
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; private set; }
		public TElement NewElement { get; private set; }
	}

	public class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : class
	{
		public TView Element { get; private set; }
		public TNativeView Control { get; private set; }

		public void SetElement(VisualElement element)
		{
			var oldElement = Element;
			Element = (TView)element;
			OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
		}

		/// <summary>
		/// Only stores the control, unlike Xamarin.Forms, which also adds it as the renderer's
		/// child view.
		/// </summary>
		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
		}
	}
}
