/*
 * Names thirteen symbol types: None, Plus, Cross, and five shapes, each followed by its solid
 * variant.
 */
namespace LORRIRIA
{
    internal enum CSVSymbolType
    {
        None,
        Plus,
        Cross,
        Circle,
        SolidCircle,
        Square,
        SolidSquare,
        Diamond,
        SolidDiamond,
        UpTriangle,
        SolidUpTriangle,
        DownTriangle,
        SolidDownTriangle
    }
}
