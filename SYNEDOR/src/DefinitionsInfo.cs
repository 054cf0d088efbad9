/*
 * Declares two mutable data holders made only of public get/set auto-properties, with no methods,
 * validation or shared state, so any assigned value is kept as given. Nearly every field is a
 * string. The second class adds an int, two decimals and a DateTime, and that DateTime is why
 * System is imported.
 */
using System;

namespace SYNEDOR
{

    /// <summary>
    /// Every property is a string that stays null until set, and nothing here checks or converts
    /// its contents.
    /// </summary>
    public class DefinitionsInfoJob
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Tabelle { get; set; }
        public string Parameter { get; set; }
        public string RuleDq { get; set; }
        public string UidFeature { get; set; }
        public string UidFeatureCreate { get; set; }
        public string UidValueCreate { get; set; }
        public string UidIndexCreate { get; set; }

    }

    public class DefinitionsInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string NameDb { get; set; }
        public string Tabelle { get; set; }
        public string Beschreibung { get; set; }
        public string Definition { get; set; }
        public string Typ { get; set; }
        public string Index { get; set; }
        /// <summary>
        /// Defaults to 0 when never assigned, since int is a value type.
        /// </summary>
        public int Gewichtung { get; set; }
        /// <summary>
        /// Held as text rather than a bool, and no set of allowed values is enforced here.
        /// </summary>
        public string Aktiv { get; set; }
        public string Bezug { get; set; }
        public string Security { get; set; }
        public string UndefinedZero { get; set; }
        /// <summary>
        /// Defaults to 0m, like ThHigh, and the class enforces no ordering between the two.
        /// </summary>
        public decimal ThLow { get; set; }
        public decimal ThHigh { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Origin { get; set; }
        public string Specification { get; set; }
        public string HistoryEbene { get; set; }
        public string HistoryBasis { get; set; }
        public string DistGroup { get; set; }
        public string DependentRule { get; set; }
        public string DistributionList { get; set; }
        public string Multitable { get; set; }
        public string Flag1 { get; set; }
        public string Flag2 { get; set; }
        public string Flag3 { get; set; }
        public string Alert { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when never set, whereas the string fields default to null.
        /// </summary>
        public DateTime Update_Date { get; set; }
        public string Update_User { get; set; }
        public string ClientField { get; set; }
    }
}
