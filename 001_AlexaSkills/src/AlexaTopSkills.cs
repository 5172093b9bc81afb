/*
 * Loads the top-skill list from an embedded JSON resource and builds the category list shown to
 * the user from it. The categories kept are those with at least one skill, plus a Favourites
 * category placed first whenever any favourites exist. Favourites persist in Settings.FavTopSkills
 * as comma-wrapped IDs such as ",3,17,". Adding or removing a favourite updates that string, the
 * Fav flag, the observable TopFavList, the alternating favourite row numbers and the Favourites
 * category count together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AlexaSkills.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AlexaSkills
{
	#region AlexaTopSkills class
	public class AlexaTopSkills
	{
		public List<SkillCategory> TopCategoryList;

		public List<AlexaTopSkill> TopList;

		public TrulyObservableCollection<AlexaTopSkill> TopFavList;

		/// <summary>
		/// Order matters: categories are filtered by TopList, so TopList must be loaded first. Fav
		/// flags must be set before the favourites list is built, and building that list inserts
		/// the Favourites category into TopCategoryList.
		/// </summary>
		public AlexaTopSkills(SkillCategories cat)
		{
			this.PopulateTop10Lists();
			this.BuildCategoryListWithSkills(cat);
			this.SetupFavorites(this.TopList);
			this.PopulateFavSkills();
			this.PopulateCategoryNames(this.TopList, cat);
		}

		public void PopulateTop10Lists()
		{
			string s = "";

			try
			{
				// Reads from a resource embedded in the assembly that holds RootTabPage. On an
				// empty resource or any exception, TopList keeps whatever value it already had.
				using (var reader = new StreamReader(typeof(RootTabPage).GetTypeInfo().Assembly.GetManifestResourceStream(GlobalSettings.DataFilePathTop10Skills)))
				{
					s = reader.ReadToEnd(); 
				}

				if (s.Length > 0)
				{
					this.TopList = JsonConvert.DeserializeObject<List<AlexaTopSkill>>(s);
				}
			}
			catch (Exception)
			{
			}
		}

		public void BuildCategoryListWithSkills(SkillCategories allCategories)
		{
			int RowID = 0;
			
			// Only categories with at least one top skill are kept, numbered in the sorted title
			// order.
			this.TopCategoryList = new List<SkillCategory>();

			foreach (var cat in allCategories.CategoryList)
			{
				foreach (var skill in this.TopList)
				{
					if (skill.CategoryID == cat.ID)
					{
						this.TopCategoryList.Add(cat);
						break;
					}
				}
			}

			// Titles are compared with string.CompareTo, which is culture-sensitive.
			this.TopCategoryList.Sort((x, y) => x.Title.CompareTo(y.Title));

			foreach (var cat in this.TopCategoryList)
			{
				cat.RowID = RowID++;
			}
		}
		
		public void PopulateCategoryNames(List<AlexaTopSkill> list, SkillCategories Categories)
		{
			foreach (var skill in list)
			{
				// Skills that already have a name are skipped, so repeated calls only fill gaps;
				// skills with no matching category keep a null name.
				if (skill.CategoryName != null)
					continue;

				foreach (var cat in Categories.CategoryList)
				{
					if (skill.CategoryID == cat.ID)
					{
						skill.CategoryName = cat.Title;
						break;
					}
				}
			}
		}

		#region Top skills

		public List<AlexaTopSkill> GetTopSkillsForCategory(SkillCategory cat)
		{
			// Numbering starts at 1 here, so the first row gets the darker grey.
			int RowID = 1;

			var res = new List<AlexaTopSkill>();

			// The Favourites category is recognised by its title, and its skills are ordered by ID
			// rather than by TopOrder.
			if (cat.Title == GlobalSettings.CategoryFavourite)
			{
				foreach (var skill in this.TopFavList)
				{
					res.Add(skill);
				}

				res.Sort((x, y) => x.ID.CompareTo(y.ID));
			}
			else
			{
				foreach (var skill in this.TopList)
				{
					if (skill.CategoryID == cat.ID)
					{
						res.Add(skill);
					}
				}

				res.Sort((x, y) => x.TopOrder.CompareTo(y.TopOrder));
			}

			// Rows are numbered in the order shown, so their colours alternate.
			foreach (var skill in res)
			{
				skill.RowID = RowID++;
			}
			
			return res;
		}
		
		protected void SetupFavorites(List<AlexaTopSkill> list)
		{
			string f = Settings.FavTopSkills;
			
			foreach (var sk in list)
			{
				// Wrapping the ID in commas keeps it from matching inside another ID, so ",7,"
				// does not match ",17,".
				sk.Fav = f.IndexOf(","+sk.ID.ToString()+",") >= 0;
			}
		}

		public bool IsFavourite(string s)
		{
			return Settings.FavTopSkills.IndexOf(","+s+",") >= 0;
		}
		
		public void AddToFavourites(AlexaTopSkill s)
		{
			string f = Settings.FavTopSkills;
			
			// An empty store becomes ",ID,". Otherwise the ID and a trailing comma follow the
			// existing closing comma, so ",3," plus 7 gives ",3,7,".
			if (f.Length > 0)
				f = f + s.ID + ",";
			else
				f = "," + s.ID + ",";
			
			Settings.FavTopSkills = f;
			
			s.Fav = true;
			
			// The new favourite is appended at the end whatever its TopOrder. Renumbering from 0
			// then keeps the backgrounds alternating.
			this.TopFavList.Add(s);
			
			int RowID = 0;
			foreach (var skill in this.TopFavList)
			{
				skill.NotifyFavRowID(RowID++);
			}
			
			var cat = this.GetFavCat();
			
			// The count is updated only if the Favourites category is already listed;
			// SetupFavCategory is what adds or removes that category.
			if (cat != null)
				cat.Count = this.TopFavList.Count;
		}
		
		public void RemoveFromFavourites(AlexaTopSkill s)
		{
			string f = Settings.FavTopSkills;
			
			int idx = f.IndexOf(","+s.ID.ToString()+",");
			
			if (idx >= 0)
			{
				// Drops the leading comma and the digits, keeping the trailing comma as the next
				// delimiter. From ",3,7,", removing 3 gives ",7," and removing 7 gives ",3,". A
				// lone ",3," leaves ",", which the length check clears to empty.
				f = f.Substring(0, idx) + f.Substring(idx + 1 + s.ID.ToString().Length);
				
				if (f.Length <= 2)
					f = "";
				
				Settings.FavTopSkills = f;
			}
			
			s.Fav = false;
			
			this.TopFavList.Remove(s);
			
			int RowID = 0;
			foreach (var skill in this.TopFavList)
			{
				skill.NotifyFavRowID(RowID++);
			}
			
			var cat = this.GetFavCat();
			
			if (cat != null)
				cat.Count = this.TopFavList.Count;
		}
		
		public void PopulateFavSkills()
		{
			var f = new List<AlexaTopSkill>();

			foreach (var skill in this.TopList)
			{
				if (skill.Fav)
					f.Add(skill);
			}

			// Favourites loaded at start-up are ordered by TopOrder.
			f.Sort((x, y) => x.TopOrder.CompareTo(y.TopOrder));

			this.TopFavList = new TrulyObservableCollection<AlexaTopSkill>(f);
			
			int RowID = 0;
			foreach (var skill in this.TopFavList)
			{
				skill.NotifyFavRowID(RowID++);
			}
			
			this.SetupFavCategory();
		}

		private SkillCategory GetFavCat()
		{
			SkillCategory c = null;

			for (int i = 0; i < this.TopCategoryList.Count; i++)
			{
				c = ((SkillCategory)this.TopCategoryList[i]);

				if (c.Title == GlobalSettings.CategoryFavourite)
				{
					return c;
				}
			}

			c = null;

			return c;
		}
		
		/// <summary>
		/// Returns true only when it inserted or removed the Favourites category, telling callers
		/// to rebind. It inserts at index 0 when favourites exist and none is listed, and removes
		/// it when the favourites list is empty.
		/// </summary>
		public bool SetupFavCategory()
		{
			bool hasFavCat;
			var cat = this.GetFavCat();

			hasFavCat = (cat != null);

			if (this.TopFavList.Count > 0)
			{
				if (hasFavCat)
				{
					//already added!
					return false;
				}

				cat = new SkillCategory("Favourite", "Favourites", "Favourite.png");
				cat.Count = this.TopFavList.Count;
				cat.RowID = 1;
				this.TopCategoryList.Insert(0, cat);

				return true;
			}
			else
			{
				if (hasFavCat)
				{
					this.TopCategoryList.Remove(cat);

					return true;
				}
				else
				{
				 	//nothing to do
					return false;
				}
			}
		}
		#endregion
	}


	#endregion
}
