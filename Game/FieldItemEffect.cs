/*
 * Tints a particle effect by item grade. It stores the grade and writes the matching grade colour
 * into the particle's start colour.
 */
using UnityEngine;

public class FieldItemEffect : Effect
{
    private Item.Grade _grade;

    public Item.Grade Grade
    {
        get
        {
            return _grade;
        }
        set
        {
            _grade = value;

            // Grades without a case here, such as Material, keep whatever colour the particle
            // already had.
            switch (value)
            {
                case Item.Grade.Common:
                    Color = Item.GradeColor.Common;
                    break;
                case Item.Grade.Unique:
                    Color = Item.GradeColor.Unique;
                    break;
                case Item.Grade.Legendary:
                    Color = Item.GradeColor.Legendary;
                    break;
                case Item.Grade.Epic:
                    Color = Item.GradeColor.Epic;
                    break;
            }
        }
    }

    public Color Color
    {
        get
        {
            return particle.startColor;
        }
        set
        {
            particle.startColor = value;
        }
    }
}
