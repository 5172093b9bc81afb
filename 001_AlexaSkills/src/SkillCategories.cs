/*
 * Loads the category list from an embedded CSV file at construction and looks categories up by ID.
 * Rows are split on carriage returns, a header row starting with ID is dropped, and each row gives
 * ID, Title and ImageName.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Reflection;
using System.IO;

namespace AlexaSkills
{
    public class SkillCategories
    {
        public List<SkillCategory> CategoryList = new List<SkillCategory>();

        /// <summary>
        /// Linear search that returns the first match, or null if none matches.
        /// </summary>
        public SkillCategory GetCategory(string CategoryID)
        {
            SkillCategory returnCat = null;

            foreach(SkillCategory skillCat in CategoryList)
            {
                if (skillCat.ID == CategoryID)
                {
                    return skillCat;
                }
            }

            return returnCat;
        }

        /// <summary>
        /// If the resource is missing, the list stays empty.
        /// </summary>
        public SkillCategories(string imgResourcePrefix)
        {
            string FileText = "";

            //Get all Categories
            try
            {
                var assembly = typeof(RootTabPage).GetTypeInfo().Assembly;
                var stream = assembly.GetManifestResourceStream(GlobalSettings.DataFilePathCategory);
                using (var reader = new System.IO.StreamReader(stream))
                {
                    FileText = reader.ReadToEnd();
                }
            }
            catch (Exception exp)
            {
            }

            if(FileText.Length > 0)
            {
                // The added terminator lets the last row be found the same way as the others.
                if(FileText.EndsWith("\r") == false)
                {
                    FileText += "\r";
                }

                if(FileText.StartsWith("ID"))
                {
                    FileText = FileText.Substring(FileText.IndexOf("\r")+1);
                }

                int EndOfRow = FileText.IndexOf("\r");

                int EndOfNextRow, comma1, comma2;

                string row = FileText.Substring(0, EndOfRow);

                // Trace: "1,Games,g.png\r2,News,n.png\r" gives ID 1, Title Games and ImageName
                // g.png, then the second row. Everything after the second comma goes to ImageName.
                // The loop ends on an empty row or when the next row would start past the end of
                // the text.
                while(row.Length > 0 && EndOfRow > 0)
                {
                    comma1 = row.IndexOf(",");
                    comma2 = row.IndexOf(",", comma1 + 1);

                    SkillCategory newCat = new SkillCategory();
                    newCat.ID = row.Substring(0, comma1);
                    newCat.Title = row.Substring(comma1+1, comma2-comma1-1);
                    newCat.ImageName = row.Substring(comma2+1);
                    CategoryList.Add(newCat);

                    //Next row
                    EndOfRow++;
                    if (EndOfRow >= FileText.Length)
                    {
                        break;
                    }
                    EndOfNextRow = FileText.IndexOf("\r", EndOfRow) + 1;
                    row = FileText.Substring(EndOfRow, EndOfNextRow - EndOfRow - 1);
                    EndOfRow = EndOfNextRow - 1;
                    
                }
            }
        }
    }
}
