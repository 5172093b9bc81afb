// Stand-in for Xamarin.Forms' FormsAppCompatActivity: the screen. It shows the app's pages as a
// platform would, creates the registered renderers of the views shown, writes each page that
// appears to standard output as text, and takes each dialog's answer as a line of standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : Activity
	{
		static readonly object dialogs = new object();
		static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

		Application application;

		static FormsAppCompatActivity()
		{
			MessagingCenter.Subscribe<Page, AlertArguments>(dialogs, Page.AlertSignalName, (page, args) => ShowAlert(args));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(dialogs, Page.ActionSheetSignalName, (page, args) => ShowActionSheet(args));
		}

		protected void LoadApplication(Application app)
		{
			application = app;
			app.PageAppearing += (sender, page) => Show(page);
			Watch(app.MainPage);
			app.MainPage.SendAppearing();
		}

		public void WriteCurrentPage()
		{
			Write(Shown(application.MainPage));
		}

		static Page Shown(Page page)
		{
			var container = page as IPageContainer<Page>;
			return container != null && container.CurrentPage != null ? Shown(container.CurrentPage) : page;
		}

		/// <summary>
		/// Tab changes, pushes and pops send Disappearing to the page left and Appearing to the page shown.
		/// </summary>
		static void Watch(Page page)
		{
			var tabs = page as TabbedPage;
			if (tabs != null)
			{
				var current = tabs.CurrentPage;
				tabs.CurrentPageChanged += (sender, e) =>
				{
					current.SendDisappearing();
					current = tabs.CurrentPage;
					current.SendAppearing();
				};
				foreach (var child in tabs.Children)
				{
					Watch(child);
				}
			}

			var navigation = page as NavigationPage;
			if (navigation != null)
			{
				navigation.Pushed += (sender, e) =>
				{
					var stack = navigation.Navigation.NavigationStack;
					stack[stack.Count - 2].SendDisappearing();
					e.Page.SendAppearing();
				};
				navigation.Popped += (sender, e) =>
				{
					e.Page.SendDisappearing();
					navigation.CurrentPage.SendAppearing();
				};
			}
		}

		static void Show(Page page)
		{
			if (page is IPageContainer<Page>)
			{
				return;
			}
			Enable(page);
			Write(page);
		}

		static void Enable(Element element)
		{
			var visual = element as VisualElement;
			if (visual != null)
			{
				visual.IsPlatformEnabled = true;
				IVisualElementRenderer renderer;
				if (!renderers.TryGetValue(visual, out renderer))
				{
					renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(visual);
					if (renderer != null)
					{
						renderers.Add(visual, renderer);
						renderer.SetElement(visual);
					}
				}
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
			{
				Enable(child);
			}
		}

		static void Write(Page page)
		{
			var lines = new List<string>();
			Read(page, lines);
			Console.WriteLine("[" + page.GetType().Name + "]");
			foreach (var line in lines)
			{
				Console.WriteLine("  " + line);
			}
		}

		/// <summary>
		/// The text of the visible labels, and one line a list row made from the row's labels.
		/// </summary>
		static void Read(Element element, List<string> lines)
		{
			var visual = element as VisualElement;
			if (visual != null && !visual.IsVisible)
			{
				return;
			}

			var label = element as Label;
			if (label != null && !string.IsNullOrEmpty(label.Text))
			{
				lines.Add(label.Text);
			}

			var list = element as ListView;
			if (list != null)
			{
				foreach (var item in list.ItemsSource ?? new object[0])
				{
					var cell = (ViewCell)list.ItemTemplate.CreateContent();
					cell.BindingContext = item;
					var row = new List<string>();
					Read(cell.View, row);
					lines.Add("- " + string.Join(" | ", row));
				}
				return;
			}

			foreach (var child in ((IElementController)element).LogicalChildren)
			{
				Read(child, lines);
			}
		}

		static void ShowAlert(AlertArguments args)
		{
			Console.WriteLine("[Alert] " + args.Title + ": " + args.Message);
			Console.WriteLine("  " + string.Join(" | ", new[] { args.Accept, args.Cancel }.Where(b => b != null)));
			var chosen = Console.ReadLine();
			args.SetResult(args.Accept != null && chosen == args.Accept);
		}

		/// <summary>
		/// No answer, or one that is not a button, cancels.
		/// </summary>
		static void ShowActionSheet(ActionSheetArguments args)
		{
			var buttons = args.Buttons.Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToList();
			Console.WriteLine("[Action sheet] " + args.Title);
			Console.WriteLine("  " + string.Join(" | ", buttons));
			var chosen = Console.ReadLine();
			args.SetResult(buttons.Contains(chosen) ? chosen : args.Cancel);
		}
	}
}
