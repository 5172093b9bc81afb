// Stand-in for DLToolkit.Forms.Controls.FlowListView, which no registry serves here:
// a ListView with one item a row, each row made from FlowColumnTemplate.
using System;
using System.Collections;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
	public class FlowListView : ListView
	{
		DataTemplate flowColumnTemplate;

		public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

		public FlowListView()
		{
			ItemTapped += (sender, e) => FlowItemTapped?.Invoke(this, e);
		}

		public IEnumerable FlowItemsSource
		{
			get { return ItemsSource; }
			set { ItemsSource = value; }
		}

		public DataTemplate FlowColumnTemplate
		{
			get { return flowColumnTemplate; }
			set
			{
				flowColumnTemplate = value;
				ItemTemplate = new DataTemplate(() => new ViewCell { View = (View)value.CreateContent() });
			}
		}
	}
}
