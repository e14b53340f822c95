/*
 * Base of pooled effects: show calls the overridable onShow, which plays the particle system
 * fetched in Awake if one exists, and release hands the object back to ObjectPool.
 */
using UnityEngine;

public class Effect : MonoBehaviour, IPoolItem
{
    public ParticleSystem particle;
    public Unit owner;
    public Weapon Weapon;

    protected virtual void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    public void show()
    {
        onShow();
    }

    virtual protected void onShow()
    {
        if (particle != null)
            particle.Play();
    }

    public void release()
    {
        ObjectPool.Release(gameObject);
    }

    virtual public void AwakePoolItem()
    {
    }

    virtual public void OnReleasePoolItem()
    {
    }
}
