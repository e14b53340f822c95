/*
 * Gold coin pickup. Its Value picks one of five coin sprites, and a pet lets it be collected from
 * farther away. On pickup it adds Value to the inventory gold, shows a floating +N label, fades
 * the coin out and returns it to the pool when the fade ends.
 */
using UnityEngine;
using DG.Tweening;
using System.Text;

public class Gold : FieldItemBase
{
    public static int[] Types = { 100, 50, 10, 5, 1 };

    /// <summary>
    /// Shared by every coin to build the label text without allocating a new builder per pickup.
    /// </summary>
    private static StringBuilder strBuilder = new StringBuilder();

    public override void AwakePoolItem()
    {
        base.AwakePoolItem();

        // Runs after the base reset has set the height to 0, giving each coin a small random
        // offset between -0.05 and 0.05.
        staticParent.transform.SetLocalY(MathUtil.random(-0.05f, 0.05f));
    }

    override protected void FixedUpdate()
    {
        base.FixedUpdate();
        if (!ate && collider2D != null)
        {
            var playerBase = GameMap.Player;
            if (playerBase != null)
            {
                Pet pet = GameMap.Player.pet;

                if (pet != null)
                {
                    // This runs after the base step, so a pet range wider than the base distance
                    // of 1 re-enables the collider the base just turned off. For example, with a
                    // range of 3, a coin at distance 2 becomes collectable.
                    bool inRange = Vector2.Distance(transform.position, playerBase.transform.position) <= pet.PickUpRange;
                    if (inRange)
                    {
                        collider2D.enabled = true;
                        if (GameMap.Player.pet.targetGold == null)
                            GameMap.Player.pet.targetGold = this;
                    }
                }
            }
        }
    }
    

    override protected void onPickUp(Collider2D other)
    {
        base.onPickUp(other);

        Inventory.Gold += Value;

        //효과
        UIHudText hudText = ObjectPool.Obtain("UIHudText").GetComponent<UIHudText>();
        hudText.setColor(new Color(1.0f, 0.7019608f, 0.2509804f));

        strBuilder.Length = 0;
        strBuilder.Append("+ ");
        strBuilder.Append(Value);
        Vector2 p = transform.position;
        p.y += 0.5f;
        hudText.show(strBuilder.ToString(), p, p.y + 0.5f, 0.5f,true);
        // Kills the bobbing tween before the fade starts, so only the fade runs under this id.
        DOTween.Kill(gameObject);
        DOTween.To(value =>
        {
            sprite.SetAlpha(value);
        }, 1, 0, 0.2f).OnComplete(() =>
        {
            ObjectPool.Release(gameObject);
        }).SetId(gameObject);

        Audio.Play("Coin", 0);
    }

    override public int Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
            // Thresholds map 100 and up to sprite 4, 50-99 to 0, 10-49 to 1, 5-9 to 3, and
            // anything lower, including 0, to 2. For example, 75 shows sprite 0.
            if (value >= 100)
            {
                sprite.spriteId = 4;
            }
            else if (value >= 50)
            {
                sprite.spriteId = 0;
            }
            else if (value >= 10)
            {
                sprite.spriteId = 1;
            }
            else if (value >= 5)
            {
                sprite.spriteId = 3;
            }
            else
            {
                sprite.spriteId = 2;
            }
        }
    }
}
