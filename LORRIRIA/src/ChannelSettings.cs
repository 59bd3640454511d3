/*
 * Holds one channel's settings: a number, a name, a unit type and a list of cooling flags. Each is
 * a plain get/set property over a private field, with no validation.
 */
using System.Collections.Generic;

using VelleNix.Units;

internal sealed class ChannelSettings
{
    public int Number
    {
        get
        {
            return this.number;
        }

        set
        {
            this.number = value;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }

        set
        {
            this.name = value;
        }
    }

    public UnitType UnitType
    {
        get
        {
            return this.type;
        }

        set
        {
            this.type = value;
        }
    }

    /// <summary>
    /// The setter stores the caller's list reference itself, so later changes to that list show
    /// through here. The field stays null until it is set.
    /// </summary>
    public List<ToggleValue> CoolingFlags
    {
        get
        {
            return this.coolingFlags;
        }

        set
        {
            this.coolingFlags = value;
        }
    }

    private int number;

    private string name;

    private UnitType type;

    private List<ToggleValue> coolingFlags;
}
