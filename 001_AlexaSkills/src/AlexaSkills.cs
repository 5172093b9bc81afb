/*
 * Keeps the app's skill catalogue and the views built from it. The list is cached in settings as
 * JSON and merged with a skill file embedded in the assembly and with downloaded skill lists. The
 * constructor loads the cache, merges the embedded skills and then rebuilds the month list. Every
 * merge re-sorts the list by descending ID, fills in category names and counts, saves the cache,
 * and recomputes the latest skill and the per-month totals. Favourites are skills whose Fav flag
 * is set; they are gathered into FavList when the cache loads and kept in step by the add and
 * remove methods, which also save the cache. The Categories object is shared with callers, and
 * this class changes its counts and its favourite entry in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using Xamarin.Forms;
using System.Reflection;
using AlexaSkills.Helpers;

namespace AlexaSkills
{
    public class AlexaSkills
    {
        /// <summary>
        /// Master list, sorted by descending ID after each merge; every view below is built from
        /// it.
        /// </summary>
        public List<AlexaSkill> SkillList;
        /// <summary>
        /// Month entries with skill counts, newest first; PopulatePrevMonths rebuilds it and reuses
        /// its entries from one rebuild to the next.
        /// </summary>
        public TrulyObservableCollection<AlexaSkillMonth> PreviousMonths;
        public TrulyObservableCollection<AlexaSkill> FavList;
        public AlexaSkill LatestSkill;
        public SkillCategories Categories;

        /// <summary>
        /// Starts true and is only ever cleared, by PopulateLatestSkill, when no skill has a
        /// publish date after now.
        /// </summary>
        public bool FutureDatedSkills = true;

        /// <summary>
        /// Categories is assigned first because the merge step reads it to name and count skills.
        /// </summary>
        public AlexaSkills(SkillCategories _cat)
        {
            Categories = _cat;
            LoadPreviousSkillsData();
            MergeCompliedSkills();
            PopulatePrevMonths();

        }

        /// <summary>
        /// If the cached JSON can't be read or parsed, or parses to null, an empty list is used
        /// instead of null so later loops can run. The favourites collection is then rebuilt from
        /// the loaded Fav flags, replacing any earlier FavList instance.
        /// </summary>
        public void LoadPreviousSkillsData()
        {
            try
            {
                //Load skills from Local Cache
                string jsonData = Settings.CurrentSkills;
                SkillList = JsonConvert.DeserializeObject<List<AlexaSkill>>(jsonData);
               
            }
            catch (Exception e)
            {
                SkillList = new List<AlexaSkill>();
            }

            if (SkillList == null)
            {
                SkillList = new List<AlexaSkill>();
            }

            //Load Favourite
            SetupFavouriteList();
        }

        /// <summary>
        /// Writes the whole list, Fav flags included, back to the settings cache; it is called
        /// after merges and after each favourite change.
        /// </summary>
        public void SavePreviousSkillsData()
        {
            Settings.CurrentSkills = JsonConvert.SerializeObject(SkillList);
        }

        /// <summary>
        /// Reads the embedded JSON skill file; a missing resource or bad JSON is swallowed and
        /// yields an empty list. The result is sorted by descending ID, so IDs 3, 7, 5 become 7, 5,
        /// 3. It also refreshes category counts, the latest skill and the months from the current
        /// SkillList, not from the returned list.
        /// </summary>
        public List<AlexaSkill> GetBaseSkillSet()
        {
            List<AlexaSkill> returnList = new List<AlexaSkill>();

            string fileText = "";

            //Get Base Skills as loaded in from an embedded file
            try
            {
                var assembly = typeof(RootTabPage).GetTypeInfo().Assembly;
                var stream = assembly.GetManifestResourceStream(GlobalSettings.DataFilePathBaseSkills);
                using (var reader = new System.IO.StreamReader(stream))
                {
                    fileText = reader.ReadToEnd();
                }

                // An empty file skips parsing and leaves the list empty.
                if (fileText.Length > 0)
                {
                    returnList = JsonConvert.DeserializeObject<List<AlexaSkill>>(fileText);
                }

            }
            catch (Exception e)
            {
            }

            returnList.Sort(delegate (AlexaSkill x, AlexaSkill y)
            {
                return y.ID.CompareTo(x.ID);
            });


            PopulateCategoryNames(SkillList);
            PopulateLatestSkill();
            PopulatePrevMonths();

            return returnList;

        }

        /// <summary>
        /// The constructor calls this after the cache loads. Cached entries with the same ID take
        /// in the embedded data through MergeFromNewSkill, and embedded skills with no match are
        /// appended.
        /// </summary>
        public void MergeCompliedSkills()
        {
            List<AlexaSkill> baseSkills = GetBaseSkillSet();
            MergeDownloadedSkills(baseSkills);
        }

        /// <summary>
        /// Returns false when the text is not a parsable skill list or when the merge throws, for
        /// instance when the JSON is the literal null and deserializes to null; otherwise returns
        /// true.
        /// </summary>
        public bool MergeDownloadedSkills(string skillsFile)
        {
            try
            {
                List<AlexaSkill> newSkills = JsonConvert.DeserializeObject<List<AlexaSkill>>(skillsFile);
                MergeDownloadedSkills(newSkills);
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entries with an ID of 0 or less, a null title or a one-character title are skipped. A
        /// matching ID is merged into the existing object, which keeps that object in place, so
        /// favourites still refer to it; otherwise the new skill is appended. Each entry is found
        /// by a linear scan. The follow-on steps run in this order so the saved cache already holds
        /// the category names, and the latest skill and months reflect the merged list.
        /// </summary>
        public void MergeDownloadedSkills(List<AlexaSkill> newSkills)
        {
            bool Exists = false;

            //Merge in new skills
            foreach (AlexaSkill newSkill in newSkills)
            {
                if(newSkill.ID >0 && newSkill.Title!=null && newSkill.Title.Length > 1)
                {
                    Exists = false;
                    
                    foreach (AlexaSkill existingSkill in SkillList)
                    {
                        if (newSkill.ID == existingSkill.ID)
                        {
                            Exists = true;
                            existingSkill.MergeFromNewSkill(newSkill);
                            break;
                        }
                    }

                    if (Exists == false)
                    {
                        //new skill to add
                        SkillList.Add(newSkill);
                    }
                }   
            }
            

            //Sort skill list by ID
            SkillList.Sort(delegate (AlexaSkill x, AlexaSkill y)
            {
                return y.ID.CompareTo(x.ID);
            });


            PopulateCategoryNames(SkillList);
            SavePreviousSkillsData();
            PopulateLatestSkill();
            PopulatePrevMonths();
        }

        /// <summary>
        /// Resets every category count to zero. Each skill then takes the title of the first
        /// category whose ID equals its CategoryID and is counted there. A skill with no matching
        /// category keeps whatever CategoryName it had and is counted nowhere.
        /// </summary>
        public void PopulateCategoryNames(List<AlexaSkill> list)
        {

            foreach (SkillCategory cat in Categories.CategoryList)
            {
                cat.Count = 0;
            }


            foreach (AlexaSkill skill in list)
            {
                //Find Name From ID
                foreach (SkillCategory cat in Categories.CategoryList)
                {
                    if (skill.CategoryID == cat.ID)
                    {
                        skill.CategoryName = cat.Title;
                        cat.Count++;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Picks the skill with the highest ID among those not published after now. Skills with ID
        /// 0 or less are never picked, and LatestSkill keeps its previous value if nothing
        /// qualifies. Example: ID 10 dated next week and IDs 8 and 9 in the past give LatestSkill
        /// 9, and FutureDatedSkills stays as it was because a future date was seen.
        /// </summary>
        public void PopulateLatestSkill()
        {
            bool FutureDatedListExists = false;
            int LastPos = 0;

            foreach (AlexaSkill skill in SkillList)
            {
                if (skill.PublishedDate > DateTime.Now)
                {
                    FutureDatedListExists = true;
                }
                else if (skill.ID > LastPos)
                {
                    LatestSkill = skill;
                    LastPos = skill.ID;
                }
            }

            if (FutureDatedListExists == false)
            {
                FutureDatedSkills = false;
            }
        }

        /// <summary>
        /// Counts skills per month and year. On a rebuild the existing month objects are reused
        /// with their counts reset to zero, so a month that no longer has skills stays listed with
        /// 0. New months are inserted at the front rather than appended before the final sort. Any
        /// exception leaves PreviousMonths unchanged.
        /// </summary>
        public void PopulatePrevMonths()
        {
            bool FutureDatedMonthsExist = false;
            List<AlexaSkillMonth> workMonths;
            if(this.PreviousMonths == null)
            {
                workMonths = new List<AlexaSkillMonth>();
            }
            else
            {
                FutureDatedMonthsExist = true;
                workMonths = new List<AlexaSkillMonth>(this.PreviousMonths);
                foreach(AlexaSkillMonth asm in workMonths)
                {
                    asm.NumSkills = 0;
                }
            }

            
            int counter = 0;
            bool Exists = false;

            try
            {
                foreach (AlexaSkill skill in SkillList)
                {
                    Exists = false;
                    string MonthN = skill.ShortMonthName;
                    string YearN = skill.PublishedDate.ToString("yyyy");
                    // The sort key is year times 100 plus month, so March 2018 gives 201803 and
                    // ordering by it is chronological.
                    int SortV = (skill.PublishedDate.Year * 100) + skill.PublishedDate.Month;

                    foreach(AlexaSkillMonth existingMonth in workMonths)
                    {
                        if(existingMonth.MonthName == MonthN && existingMonth.YearName == YearN)
                        {
                            existingMonth.NumSkills++;
                            Exists = true;
                            break;
                        }
                    }

                    if(Exists == false)
                    {
                        //new Month entry
                        AlexaSkillMonth newMonth = new AlexaSkillMonth(MonthN, YearN, SortV, counter++);
                        newMonth.NumSkills = 1;
                        if (FutureDatedMonthsExist)
                        {
                            workMonths.Insert(0, newMonth);
                        }
                        else
                        {
                            workMonths.Add(newMonth);
                        }
                    }
                }

                //Sort based on SortValue
                workMonths.Sort(delegate (AlexaSkillMonth x, AlexaSkillMonth y)
                {
                    return y.SortValue.CompareTo(x.SortValue);
                });

                // A new collection is created on each rebuild, so code holding the old instance
                // does not see the new one.
                this.PreviousMonths = new TrulyObservableCollection<AlexaSkillMonth>(workMonths);

                // RowIDNotify follows the sorted position, with 0 for the newest month.
                for (int i = 0; i < this.PreviousMonths.Count; i++)
                {
                    this.PreviousMonths[i].RowIDNotify = i;
                }
                
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Matches on ShortMonthName and YearName. Results keep SkillList order (descending ID),
        /// and RowIDMonth counts from 0 in that order.
        /// </summary>
        public List<AlexaSkill> GetSkillsForMonth(AlexaSkillMonth m)
        {
            int RowID = 0;
            List<AlexaSkill> matchingMonthSkills = new List<AlexaSkill>();
            foreach (AlexaSkill skill in SkillList)
            {
                if (skill.ShortMonthName == m.MonthName && skill.YearName == m.YearName)
                {
                    skill.RowIDMonth = RowID++;  //Used to update 'new' flag
                    matchingMonthSkills.Add(skill);
                }
            }

            return matchingMonthSkills;
        }

        /// <summary>
        /// The favourites category is recognised by its Title and answered from FavList; any other
        /// category filters SkillList by CategoryID. Both results are sorted by ascending ID and
        /// numbered from 1.
        /// </summary>
        public List<AlexaSkill> GetAllSkillsForCategory(SkillCategory cat)
        {
            int rowID = 1;
            List<AlexaSkill> reducedSkillList = new List<AlexaSkill>();

            if (cat.Title == GlobalSettings.CategoryFavourite)
            {
                foreach (AlexaSkill s in FavList)
                {
                    reducedSkillList.Add(s);
                }

                reducedSkillList.Sort(delegate (AlexaSkill x, AlexaSkill y)
                {
                    return x.ID.CompareTo(y.ID);
                });

            }
            else
            {
                foreach (AlexaSkill skill in SkillList)
                {
                    if (skill.CategoryID == cat.ID)
                    {
                        reducedSkillList.Add(skill);
                    }
                }

                reducedSkillList.Sort(delegate (AlexaSkill x, AlexaSkill y)
                {
                    return x.ID.CompareTo(y.ID);
                });
            }

            // Rows are numbered in the order shown, so their colours alternate.
            foreach (AlexaSkill skill in reducedSkillList)
            {
                skill.RowID = rowID++;  //Used to update 'new' flag
            }
            return reducedSkillList;
        }

        /// <summary>
        /// Sorts by title in descending order, since the comparer takes y before x.
        /// </summary>
        public void SetupFavouriteList()
        {
            List<AlexaSkill> FavListR = new List<AlexaSkill>();

            foreach (AlexaSkill s in SkillList)
            {
                if (s.Fav)
                {
                    FavListR.Add(s);
                }
            }

            FavListR.Sort(delegate (AlexaSkill x, AlexaSkill y)
            {
                return y.Title.CompareTo(x.Title);
            });

            FavList = new TrulyObservableCollection<AlexaSkill>(FavListR);
        }

        /// <summary>
        /// Adds the skill without checking whether it is already present, sets its flag and saves
        /// the cache. The favourites category count is updated if that category is listed.
        /// </summary>
        public void AddToFavourites(AlexaSkill s)
        {
            FavList.Add(s);
            s.Fav = true;
            SavePreviousSkillsData();
            SkillCategory favCat = GetFavCat();
            if(favCat != null)
            {
                favCat.Count = FavList.Count;
            }

        }

        /// <summary>
        /// Mirrors AddToFavourites; the count follows FavList after the removal.
        /// </summary>
        public void RemoveFromFavourites(AlexaSkill s)
        {
            FavList.Remove(s);
            s.Fav = false;
            SavePreviousSkillsData();
            SkillCategory favCat = GetFavCat();
            if (favCat != null)
            {
                favCat.Count = FavList.Count;
            }
        }

        /// <summary>
        /// Finds the favourites category by Title and returns null if it is not in the list.
        /// </summary>
        private SkillCategory GetFavCat()
        {
            SkillCategory returnCat = null;

            for(int i=0;i<Categories.CategoryList.Count;i++)
            {
                returnCat = Categories.CategoryList[i];

                if(returnCat.Title == GlobalSettings.CategoryFavourite)
                {
                    return returnCat;
                }
            }

            returnCat = null;
            return returnCat;
        }

        /// <summary>
        /// Returns true only when it changes the category list. It inserts a favourites category at
        /// the front when there are favourites and none is listed, and removes it when there are
        /// none. Callers can treat true as a cue to rebind.
        /// </summary>
        public bool SetupFavCategory()
        {
            SkillCategory favCat = GetFavCat();
            bool FavCatExists = false;

            if (favCat != null)
            {
                FavCatExists = true;
            }


            if (FavList.Count > 0)
            {
                //Favourite being added
                if (FavCatExists)  //Already exists
                {
                    return false;
                }
                else
                {

                    favCat = new SkillCategory("Favourite", GlobalSettings.CategoryFavourite, "Favourite.png");
                    favCat.Count = FavList.Count;

                    Categories.CategoryList.Insert(0, favCat);
                    return true;
                }
            }
            else
            {
                //Favourite no longer needed
                if (FavCatExists)
                {
                    Categories.CategoryList.Remove(favCat);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
