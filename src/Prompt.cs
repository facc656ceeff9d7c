/*
 * One saved prompt: a title, its text and the category it is filed under. Categories are kept as
 * entered and normalized where they are shown or compared.
 */
namespace PromptMaster
{
    public class Prompt
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Category { get; set; }

        // XmlSerializer needs a parameterless constructor to read the saved list back.
        public Prompt() { }

        public Prompt(string title, string text, string category)
        {
            Title = title;
            Text = text;
            Category = category;
        }

        /// <summary>
        /// Trims the category; a null or blank one is "General".
        /// </summary>
        public static string NormalizeCategory(string category)
        {
            string c = category != null ? category.Trim() : "";
            return c.Length > 0 ? c : "General";
        }
    }
}
