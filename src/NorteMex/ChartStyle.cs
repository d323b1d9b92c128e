using System;

namespace NorteMex
{
    /// <summary>
    /// Chart drawing styles; reports combine them as a set of allowed charts.
    /// </summary>
    [Flags]
    public enum ChartStyle
    {
        Bars = 1,
        Lines = 2,
        Stalks = 4,
        Pie = 8
    }

    public enum PieLegendPositionEnum { None, InCircle, Down, Left, Right }

    public enum LegendPositionEnum { None, Down, Left, Right }
}
