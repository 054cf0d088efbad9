/*
 * Holds one row of the Categories table for the category grid, with each value kept as a string.
 */
namespace SYNEDOR
{
    public class DefinitionsInfoCat
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Aktiv { get; set; }
        public string Template { get; set; }
    }
}
