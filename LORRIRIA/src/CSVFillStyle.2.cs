/*
 * Enumerates fill styles for internal use: none, solid, transparent and several hatch patterns.
 */
namespace LORRIRIA
{
    internal enum CSVFillStyle
    {
        None,
        Solid,
        Transparent,
        HorizontalLine,
        VerticalLine,
        UpwardDiagonal,
        DownwardDiagonal,
        Cross,
        DiagonalCross
    }
}
