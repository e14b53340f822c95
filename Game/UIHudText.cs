using UnityEngine;
using DG.Tweening;

/// <summary>
/// Floating text (such as a coin's "+ 10"): rises to toY over time, then goes back to the pool.
/// </summary>
public class UIHudText : MonoBehaviour, IPoolItem
{
    public string text;
    public Color color = new Color(1f, 1f, 1f);

    public void AwakePoolItem()
    {
    }

    public void OnReleasePoolItem()
    {
        DOTween.Kill(gameObject);
    }

    public void setColor(Color color)
    {
        this.color = color;
    }

    public void show(string text, Vector3 pos, float toY, float time, bool fade)
    {
        this.text = text;
        transform.position = pos;
        color.a = 1f;

        DOTween.To(value =>
        {
            transform.position = new Vector3(pos.x, pos.y + (toY - pos.y) * value, pos.z);
            if (fade)
                color.a = 1f - value;
        }, 0, 1, time).OnComplete(() =>
        {
            ObjectPool.Release(gameObject);
        }).SetId(gameObject);
    }
}
