/*
 * Enumerates marker symbol shapes for internal use, most in outline and solid pairs, with None as
 * the zero default.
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
