using UnityEngine;

public static class Extension
{
    public static void SetLocalY(this Transform transform, float y)
    {
        Vector3 p = transform.localPosition;
        p.y = y;
        transform.localPosition = p;
    }

    public static T[] FindAllInChildren<T>(this Transform transform, bool includeInactive) where T : Component
    {
        return transform.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>
    /// Turns about z so that the object's right side points along direction.
    /// </summary>
    public static void LookAtDirection2D(this Transform transform, Vector3 direction)
    {
        transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// The enum value named by the text, 0 when none is.
    /// </summary>
    public static T TryParse<T>(this string text) where T : struct
    {
        T value;
        if (System.Enum.TryParse<T>(text, out value))
            return value;
        return default(T);
    }

    public static float Distance(this Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a, b);
    }

    public static float DistanceX(this Vector3 a, Vector3 b)
    {
        return Mathf.Abs(a.x - b.x);
    }

    /// <summary>
    /// The first collider of mask overlapping this one where it stands; point is the hit
    /// collider's position.
    /// </summary>
    public static RaycastHit2D Cast(this CircleCollider2D collider, int mask)
    {
        Vector2 center = (Vector2)collider.transform.position + collider.offset;
        return hit(Physics2D.OverlapCircle(center, collider.radius, mask));
    }

    public static RaycastHit2D Cast(this BoxCollider2D collider, int mask)
    {
        Vector2 center = (Vector2)collider.transform.position + collider.offset;
        return hit(Physics2D.OverlapArea(center - collider.size / 2f, center + collider.size / 2f, mask));
    }

    static RaycastHit2D hit(Collider2D collider)
    {
        RaycastHit2D hit = new RaycastHit2D();
        if (collider != null)
        {
            hit.collider = collider;
            hit.point = collider.transform.position;
        }
        return hit;
    }

    public static Unit GetUnitComponent(this Collider2D collider)
    {
        return collider.GetComponentInParent<Unit>();
    }

    /// <summary>
    /// The component of type T on the object, added when there is none.
    /// </summary>
    public static T AttachComponent<T>(this Component component) where T : Component
    {
        T result = component.GetComponent<T>();
        if (result == null)
            result = component.gameObject.AddComponent<T>();
        return result;
    }

    public static void SetAlpha(this tk2dBaseSprite sprite, float alpha)
    {
        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }

    public static Item.Data GetData(this Item.Code code)
    {
        return ItemInfo.Get(code);
    }
}
