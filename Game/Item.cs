using UnityEngine;
using System.Collections.Generic;

public class Item
{
    /// <summary>
    /// Names are sprite names and the names of the weapon objects under the player's weapon bone.
    /// </summary>
    public enum Code
    {
        None = 0,
        Shuriken = 1,
        WindStaff = 2,
        Ring = 3,
        Amulet = 4,
        Slime_Jelly = 5,
    }

    public enum Grade
    {
        Common,
        Unique,
        Legendary,
        Epic,
        Material,
    }

    public enum Part
    {
        NONE,
        WEAPON,
        ACCESSORY,
    }

    public enum Info
    {
        ATTACK,
    }

    public class GradeColor
    {
        public static Color Common = new Color(1f, 1f, 1f);
        public static Color Unique = new Color(0.3f, 0.6f, 1f);
        public static Color Legendary = new Color(1f, 0.6f, 0.1f);
        public static Color Epic = new Color(0.7f, 0.3f, 1f);
    }

    /// <summary>
    /// An item kind's row of the Items table.
    /// </summary>
    public class Data
    {
        public Grade Grade;
        public Part Part;
        public string Effect;
        // Option values by Info (one map each).
        public Dictionary<Option, float>[] values = { new Dictionary<Option, float>() };

        /// <summary>
        /// 0 when the item has no such value.
        /// </summary>
        public float this[Info info, Option option]
        {
            get
            {
                float value;
                values[(int)info].TryGetValue(option, out value);
                return value;
            }
        }
    }
}
