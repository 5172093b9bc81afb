/*
 * Holds the data models bound to list rows: skills, month headers and categories. AlexaSkill is
 * serialised with Json.NET. Its JsonIgnore members are display values worked out from stored
 * fields, such as date parts in the current culture and an ID cut from the details link. Each
 * class picks an alternating row colour from the parity of its row index. AlexaSkillMonth and
 * SkillCategory raise PropertyChanged when their counts or row index change, so bound rows
 * refresh.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Plugin.Settings;
using System.ComponentModel;
using Xamarin.Forms;

namespace AlexaSkills
{
	public class AlexaSkill : INotifyPropertyChanged
	{
		public int ID { get; set; }
		public DateTime PublishedDate { get; set; }
		public string CategoryID { get; set; }
		[JsonIgnore]
		public string CategoryName { get; set; }
		public string Title { get; set; }
		public string ImageLink { get; set; }
		public string Curation { get; set; }
		public string InvocationName { get; set; }
		public string DetailsLink { get; set; }
		[JsonIgnore]
		public int RowID { get; set; }
		[JsonIgnore]
		public int RowIDMonth { get; set; }
		/// <summary>
		/// Not marked JsonIgnore, so the favourite flag is serialised with the skill.
		/// </summary>
		public bool Fav { get; set; }
		/// <summary>
		/// Static, so all instances share the same two colours.
		/// </summary>
		static Color row1 = Color.FromHex ("#eeeeee");
		static Color row2 = Color.FromHex ("#dddddd");

		[JsonIgnore]
		public string MonthName {
			get{ 
				return PublishedDate.ToString ("MMMM"); 
			}
		}
		[JsonIgnore]
		public string YearName {
			get{ 
				return PublishedDate.ToString ("yyyy"); 
			}
		}
		[JsonIgnore]
		public string ShortMonthName {
			get{ 
				// Takes the first three letters of the full month name in the current culture,
				// e.g. "September" gives "Sep"; a shorter name, such as "9月", is taken whole.
				string month = PublishedDate.ToString ("MMMM");
				return month.Substring (0, Math.Min (3, month.Length));
			}
		}
		[JsonIgnore]
		public string Day {
			get{ 
				return PublishedDate.ToString ("dd");
			}
		}

		[JsonIgnore]
		public Color Background {
			get {
				if (RowID % 2 == 0) {
					return row1;
				} else {
					return row2;
				}
			}
		}

		[JsonIgnore]
		public Color BackgroundMonth {
			get {
				if (RowIDMonth % 2 == 0) {
					return row1;
				} else {
					return row2;
				}
			}
		}

		[JsonIgnore]
		public String SkillLinkID {
			get {
				if (DetailsLink != null && DetailsLink.Length > 0) {
					int lastSlash = DetailsLink.LastIndexOf ("/");
					int firstQ = DetailsLink.IndexOf ("?", lastSlash + 1);
					if (firstQ < 0) {
						firstQ = DetailsLink.Length;
					}
					return DetailsLink.Substring (lastSlash + 1, firstQ - lastSlash - 1);	
				}

				return null;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Copies the content fields from a freshly loaded skill but leaves ID, Fav, CategoryName
		/// and the row positions alone, so local favourite state and list placement survive a
		/// refresh.
		/// </summary>
		public void MergeFromNewSkill(AlexaSkill newSkill) {
			this.Title = newSkill.Title;
			this.PublishedDate = newSkill.PublishedDate;
			this.CategoryID = newSkill.CategoryID;
			this.ImageLink = newSkill.ImageLink;
			this.Curation = newSkill.Curation;
			this.InvocationName = newSkill.InvocationName;
			this.DetailsLink = newSkill.DetailsLink;
		}


	}

	public class AlexaSkillMonth : INotifyPropertyChanged
	{
		/// <summary>
		/// A plain field, so setting it directly raises no notifications; use RowIDNotify when
		/// bound rows must update. Row 0 is the current month's header.
		/// </summary>
		public int RowID;

		public string MonthName { get; set; }
		public string YearName { get; set; }
		[JsonIgnore]
		public int RowIDNotify
		{
			get
			{
				return RowID;
			}
			set
			{
				RowID = value;
				// Title and Background are worked out from RowID, so their bindings refresh too.
				NotifyPropertyChanged("RowIDNotify");
				NotifyPropertyChanged("Title");
				NotifyPropertyChanged("Background");
			}
		}
		[JsonIgnore]
		private int _NumSkills { get; set; }
		[JsonIgnore]
		public int SortValue { get; }

		public AlexaSkillMonth (string monthName, string yearName, int sortvalue,int rowID)
		{
			MonthName = monthName;
			YearName = yearName;
			RowID = rowID;
			SortValue = sortvalue;
		}

		[JsonIgnore]
		public string Title {

			get {
				// Example: row 0 gives the current-month text; any other row with NumSkills 12
				// gives "12 Previous Skills".
				if (RowID == 0) {
					return "This months latest plus coming skills";
				} else {
					return NumSkills.ToString () + " Previous Skills";
				}
			}
		}

		static Color row1 = Color.FromHex ("#eeeeee");
		static Color row2 = Color.FromHex ("#dddddd");

		[JsonIgnore]
		public Color Background
		{
			get
			{
				if (RowID % 2 == 0)
				{
					return row1;
				}
				else {
					return row2;
				}
			}
		}

		[JsonIgnore]
		public int NumSkills {
			get { return _NumSkills; }
			// Notifies only "NumSkills"; bindings to Title pick up the new count only when
			// RowIDNotify is set.
			set
			{
				_NumSkills = value;
				NotifyPropertyChanged("NumSkills");
			}
		}


		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

	}


	public class SkillCategory : INotifyPropertyChanged {

		public string ID { get; set; }
		public string Title { get; set; }
		public string ImageName { get; set; }
		/// <summary>
		/// Plain auto-property with no notification; Background reads its parity.
		/// </summary>
		public int RowID { get; set; }

		private int _Count;

		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public int Count {
			get { return _Count; }
			set
			{
				_Count = value;
				NotifyPropertyChanged("Count");
			}
		}

		/// <summary>
		/// Leaves every field at its default value.
		/// </summary>
		public SkillCategory () {
		}

		public SkillCategory (string _id, string _title, string _image) {
			this.ID = _id;
			this.Title = _title;
			this.ImageName = _image;
		}

		public  ImageSource ImageResource {
			get {
				// The resource ID is GlobalSettings.ResourceImagePrefix followed by ImageName, so
				// ImageName must be set first.
				return ImageSource.FromResource (GlobalSettings.ResourceImagePrefix + this.ImageName);
			}
		}

		static Color row1 = Color.FromHex ("#eeeeee");
		static Color row2 = Color.FromHex ("#dddddd");

		public Color Background {
			get {
				if (RowID % 2 == 0) {
					return row1;
				} else {
					return row2;
				}
			}
		}
	}
}
