using System.Runtime.InteropServices;

namespace AxTable
{
    // Typen der InfoZoom-Typbibliothek (3119c9bf-2622-44b8-8b38-90d2f7c5354f), die die Schnittstellen verwenden.
    // Werte sind nur dort angegeben, wo sie bekannt sind (AttributeBaseType wie InfoZoomTable.AttributeBaseType).
    public enum AttributeBaseType
    {
        /// <summary>
        /// The explicit values have to match the type library's numbering; renumbering them changes
        /// what is passed through COM.
        /// </summary>
        attrLeaf = 1,
        attrGroup = 2
    }

    public enum AttributeLeafType
    {
    }

    public enum EvalType
    {
    }

    public enum FunctionType
    {
    }

    public enum TableViewMode
    {
    }

    public enum TableAnimationSpeed
    {
    }

    public enum SearchMatchMode
    {
        /// <summary>
        /// This member has no explicit value, so it is 0. Inserting a member before it would shift
        /// that value.
        /// </summary>
        mInfixMatch
    }

    public enum ToolbarDirection
    {
    }

    public enum CodePage
    {
    }

    public enum Encoding
    {
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAttrValueIterator
    {
    }
}
