/*
 * Builds fresh DataItem nodes and reads typed values out of a DataItem's Properties bag, mostly to
 * lay out UI blocks. The position and size helpers read a value and unit pair for each axis and
 * scale the value by the container width or height unless the unit is "Absolute". The Get… value
 * helpers wrap their parse in try/catch and fall back to a default. The layout and z-index helpers
 * let parse exceptions reach the caller. All methods are static and keep no state.
 */
using System;
using System.Collections.Generic;
using DravaRen.Data;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace DravaRen.Helpers;

public class AXIUIUtility
{
    /// <summary>
    /// Uses an uppercase, hyphenated 36-character Guid string as the identity. The item gets an
    /// empty Properties bag and an empty child list, so callers can add to both without null
    /// checks.
    /// </summary>
    public static DataItem NewDataItem(string Name)
    {
        return new DataItem()
        {
            Guid = Guid.NewGuid().ToString().ToUpper(),
            Name = Name,
            Properties = new Properties(),
            Items = new List<DataItem>(),
        };
    }

    /// <summary>
    /// Same shape as the overload above, but the guid is used as given; nothing checks its format
    /// or uniqueness.
    /// </summary>
    public static DataItem NewDataItem(string guid, string Name)
    {
        return new DataItem()
        {
            Guid = guid,
            Name = Name,
            Properties = new Properties(),
            Items = new List<DataItem>(),
        };
    }

    /// <summary>
    /// Returns a margin whose Left and Top place the block and whose Right and Bottom are 0. Only
    /// the exact unit "Absolute" keeps the stored number as it is. "%", any other text or a missing
    /// unit scales the number by the container dimension.
    /// </summary>
    public static Thickness GetAXIUIElementThickness(DataItem data, double width, double height)
    {
        double xpos = 0;

        double ypos = 0;


        // A missing position yields 0. A present value that isn't a numeric string makes
        // Double.Parse throw, and nothing here catches it.
        switch (data.Properties.Get("StartXBlockPosUnit") as string)
        {
            case "Absolute":
                xpos = (data.Properties.Get("StartXBlockPos") != null) ? Double.Parse(data.Properties.Get("StartXBlockPos") as string) : 0;
                break;
            // Example: StartXBlockPos "25" with width 400 gives 400 * (25 / 100) = 100; under
            // "Absolute" the same value gives 25.
            case "%":
                xpos = (data.Properties.Get("StartXBlockPos") != null) ? Double.Parse(data.Properties.Get("StartXBlockPos") as string) : 0;
                xpos = width * (xpos / 100);
                break;
            default:
                xpos = (data.Properties.Get("StartXBlockPos") != null) ? Double.Parse(data.Properties.Get("StartXBlockPos") as string) : 0;
                xpos = width * (xpos / 100);
                break;
        }



        switch (data.Properties.Get("StartYBlockPosUnit") as string)
        {
            case "Absolute":
                ypos = (data.Properties.Get("StartYBlockPos") != null) ? Double.Parse(data.Properties.Get("StartYBlockPos") as string) : 0;
                break;
            case "%":
                ypos = (data.Properties.Get("StartYBlockPos") != null) ? Double.Parse(data.Properties.Get("StartYBlockPos") as string) : 0;
                ypos = height * (ypos / 100);

                break;
            default:
                ypos = (data.Properties.Get("StartYBlockPos") != null) ? Double.Parse(data.Properties.Get("StartYBlockPos") as string) : 0;
                ypos = height * (ypos / 100);

                break;
        }


        return new Thickness(xpos, ypos, 0, 0); ;
    }

    /// <summary>
    /// Follows the same unit rule as the position logic, for width and height. Example:
    /// YBlockHeight "50" with height 300 and no unit gives 300 * 0.5 = 150.
    /// </summary>
    public static Microsoft.Maui.Graphics.Size GetAXIUIElementSize(DataItem data, double width, double height)
    {
        double xsize = 0;

        double ysize = 0;

        switch (data.Properties.Get("XBlockWidthUnit") as string)
        {
            case "Absolute":
                xsize = (data.Properties.Get("XBlockWidth") != null) ? Double.Parse(data.Properties.Get("XBlockWidth") as string) : 0;
                break;
            case "%":
                xsize = (data.Properties.Get("XBlockWidth") != null) ? Double.Parse(data.Properties.Get("XBlockWidth") as string) : 0;
                xsize = width * (xsize / 100);

                break;
            default:
                xsize = (data.Properties.Get("XBlockWidth") != null) ? Double.Parse(data.Properties.Get("XBlockWidth") as string) : 0;
                xsize = width * (xsize / 100);

                break;
        }



        switch (data.Properties.Get("YBlockHeightUnit") as string)
        {
            case "Absolute":
                ysize = (data.Properties.Get("YBlockHeight") != null) ? Double.Parse(data.Properties.Get("YBlockHeight") as string) : 0;
                break;
            case "%":
                ysize = (data.Properties.Get("YBlockHeight") != null) ? Double.Parse(data.Properties.Get("YBlockHeight") as string) : 0;
                ysize = height * (ysize / 100);

                break;
            default:
                ysize = (data.Properties.Get("YBlockHeight") != null) ? Double.Parse(data.Properties.Get("YBlockHeight") as string) : 0;
                ysize = height * (ysize / 100);

                break;
        }

        return new Microsoft.Maui.Graphics.Size(xsize, ysize); ;
    }

    /// <summary>
    /// A missing ZIndex gives 0. A value such as "1.5", or one that isn't a string, makes
    /// Int32.Parse throw to the caller.
    /// </summary>
    public static int GetAXIUIElementZindex(DataItem data)
    {
        int zindex = 0;

        zindex = (data.Properties.Get("ZIndex") != null) ? Int32.Parse(data.Properties.Get("ZIndex") as string) : 0;

        return zindex;
    }

    /// <summary>
    /// Every failure becomes 0, including a non-numeric value or one that isn't a string. A call
    /// with two arguments binds to this overload, not the one below, because C# prefers the
    /// candidate that needs no default filled in.
    /// </summary>
    public static double GetDataItemDoubleValue(DataItem data, string propoerty)
    {
        double curValue = 0;
        try
        {
            curValue = (data.Properties.Get(propoerty) != null) ? Double.Parse(data.Properties.Get(propoerty) as string) : 0;
        }

        catch (Exception e)
        {
            curValue = 0;
        }

        return curValue;
    }

    /// <summary>
    /// Both a missing value and a failed parse return dvalue.
    /// </summary>
    public static double GetDataItemDoubleValue(DataItem data, string propoerty, double dvalue = 0)
    {
        double curValue = 0;
        try
        {
            curValue = (data.Properties.Get(propoerty) != null) ? Double.Parse(data.Properties.Get(propoerty) as string) : dvalue;
        }

        catch (Exception e)
        {
            curValue = dvalue;
        }

        return curValue;
    }


    /// <summary>
    /// Int32.Parse accepts only whole numbers in range, so "3.0" or "3000000000" fall back to 0.
    /// </summary>
    public static int GetDataItemIntValue(DataItem data, string propoerty)
    {
        int curValue = 0;
        try
        {
            curValue = (data.Properties.Get(propoerty) != null) ? Int32.Parse(data.Properties.Get(propoerty) as string) : 0;
        }

        catch (Exception e)
        {
            curValue = 0;
        }

        return curValue;
    }

    /// <summary>
    /// Integer counterpart of the dvalue overload: a missing or unparsable value returns dvalue.
    /// </summary>
    public static int GetDataItemIntValue(DataItem data, string propoerty, int dvalue = 0)
    {
        int curValue = 0;
        try
        {
            curValue = (data.Properties.Get(propoerty) != null) ? Int32.Parse(data.Properties.Get(propoerty) as string) : dvalue;
        }

        catch (Exception e)
        {
            curValue = dvalue;
        }

        return curValue;
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any letter case; anything else, such as "1" or
    /// "yes", returns false.
    /// </summary>
    public static bool GetDataItemBoolValue(DataItem data, string propoerty)
    {
        bool curValue = false;
        try
        {
            curValue = (data.Properties.Get(propoerty) != null) ? bool.Parse(data.Properties.Get(propoerty) as string) : false;
        }

        catch (Exception e)
        {
            curValue = false;
        }

        return curValue;
    }

    /// <summary>
    /// A stored value that isn't a string comes back as null, the same as a missing key.
    /// </summary>
    public static string GetDataItemStringValue(DataItem data, string propoerty)
    {
        string curValue = null;
        try
        {
            curValue = data.Properties.Get(propoerty) as string;
        }

        catch (Exception e)
        {
            curValue = null;
        }

        return curValue;
    }

    /// <summary>
    /// Any exception from Set is swallowed, so the caller gets no signal when the write fails.
    /// </summary>
    public static void SetDataItemStringValue(DataItem data, string propoerty, string strdata)
    {
        try
        {
            data.Properties.Set<string>(propoerty, strdata);
        }

        catch (Exception e)
        {
           
        }

    }

    /// <summary>
    /// Passes the stored text to Color.FromArgb; any exception from the lookup or the parse returns
    /// dvalue instead.
    /// </summary>
    public static Color GetDataItemColorValue(DataItem data, string propoerty, Color dvalue)
    {
        Microsoft.Maui.Graphics.Color curValue = null;
        try
        {
            curValue = Microsoft.Maui.Graphics.Color.FromArgb((data.Properties.Get(propoerty) as string));
        }

        catch (Exception e)
        {
            curValue = dvalue;
        }

        return curValue;
    }

    /// <summary>
    /// An "Absolute" value returns "Absolute" and any other value that is read returns "Percent";
    /// null comes back only if reading the property throws.
    /// </summary>
    public static string GetDataItemUnitValue(DataItem data, string propoerty)
    {
        string curValue = null;
        try
        {
            curValue = (data.Properties.Get(propoerty) as string);

            switch(curValue)
            {
                case "%":
                    curValue = "Percent";
                    break;
                case "Absolute":
                    curValue = "Absolute";
                    break;
                default:
                    curValue = "Percent";
                    break;
            }
        }

        catch (Exception e)
        {
            curValue = null;
        }

        return curValue;
    }
    
}
