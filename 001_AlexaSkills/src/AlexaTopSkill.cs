/*
 * Holds one top skill as read from JSON, plus display-only values marked JsonIgnore. The list code
 * sets the row numbers, which pick alternating grey backgrounds, and SkillLinkID is cut out of
 * DetailsLink. Only NotifyFavRowID raises PropertyChanged, so setting the other properties
 * directly does not refresh bound views.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AlexaSkills
{
	#region AlexaTopSkill
	public class AlexaTopSkill : INotifyPropertyChanged
	{
		private static Color row1 = Color.FromHex("#eeeeee");
		private static Color row2 = Color.FromHex("#dddddd");

		public int ID { get; set; }

		public int TopOrder { get; set; }

		public string CategoryID { get; set; }

		[JsonIgnore]
		public string CategoryName {get;set;}

		public string Title { get; set; }

		public string ImageLink { get; set; }

		public string Curation { get; set; }

		public string InvocationName { get; set; }

		public string DetailsLink { get; set; }

		[JsonIgnore]
		public int RowID { get; set; }

		[JsonIgnore]
		public int FavRowID { get; set; }

		[JsonIgnore]
		public Color Background
		{
			get
			{
				// Even rows get the lighter grey and odd rows the darker one; for example, RowID 3
				// gives #dddddd.
				if (this.RowID % 2 == 0)
					return row1;
				else
					return row2;
			}
		}

		[JsonIgnore]
		public Color FavBackground
		{
			get
			{
				if (this.FavRowID % 2 == 0)
					return row1;
				else
					return row2;
			}
		}

		public bool Fav { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public void NotifyFavRowID(int favRow)
		{
			this.FavRowID = favRow;
			this.NotifyPropertyChanged("FavRowID");
		}

		[JsonIgnore]
		public string SkillLinkID
		{
			get
			{
				if (this.DetailsLink == null || this.DetailsLink.Length <= 0)
					return null;

				// The ID is the text between the last slash and the following "?", or the end of the
				// link when no "?" follows.
				int last_ = this.DetailsLink.LastIndexOf("/");
				// The search starts just after the slash. With no slash, last_ is -1 and the
				// search starts at 0, so "abc?x" gives "abc" (Substring(0, 3)), and
				// ".../skill/B01?ref=x" gives "B01".
				int QM = this.DetailsLink.IndexOf("?", last_ + 1);
				if (QM < 0)
					QM = this.DetailsLink.Length;

				return this.DetailsLink.Substring(last_+1, QM-last_-1);
			}
		}

		/// <summary>
		/// Raises the event only when at least one handler is attached.
		/// </summary>
		private void NotifyPropertyChanged(string propertyName = "")
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	#endregion
}
