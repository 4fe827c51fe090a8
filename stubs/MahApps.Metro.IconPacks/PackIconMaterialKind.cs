// Stand-in for MahApps.Metro.IconPacks (not served by any registry here): only the icon kinds SymeNia uses.
namespace MahApps.Metro.IconPacks
{
    public enum PackIconMaterialKind
    {
        Magnify,
        PencilOutline,
        DeleteOutline,
        ChevronRight,
        ChevronLeft,
        ChevronDown,
        ChevronUp,
        WindowMinimize,
        WindowMaximize,
        Close,
        Pencil,
        Delete
    }
}
