/*
 * Animates a pop-up slot for the item chosen to use with: it scales in and out, slides between
 * positions and, when it holds no item, loops two question-mark images that fade and grow in turn.
 * Update reads aniScale to derive State, sends the open and close end messages once, and destroys
 * the object after shrinking to zero; Show and Hide start those scale animations and send the
 * matching begin messages. SetInventoryItem switches between the item image and the question-mark
 * loop, which ControlQuestionMarkAnis advances each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAUItemToUseWith : MonoBehaviour
{
    private RectTransform rectTransform;
    public MAUInventoryItem InventoryItem;

    public Image itemImage;
    public Image[] questionMarkImage;
    public Vector2 itemSize = new Vector2(219, 230);
    public Vector2 infoItemSize = new Vector2(242, 255);

    public MAUAnimatedFloat aniScale;
    public MAUAnimatedVector2 aniPosition;
    public MAUAnimatedFloat[] aniQuestionMarkAlpha;
    public MAUAnimatedFloat[] aniQuestionMarkScale;

    UIElementState m_State = UIElementState.Hidden;
    public UIElementState State { get { return m_State; } }

    /// <summary>
    /// When true, scale animations resize only the item image, leaving the root and its question
    /// marks at their current scale.
    /// </summary>
    bool itemOverQuestionMark;

    public bool ShowingQuestionMark { get; set; }

	void Awake ()
    {
        rectTransform = GetComponent<RectTransform>();
        ShowingQuestionMark = false;
    }

    void Start()
    {
        // Starts invisible until Show grows it.
        rectTransform.localScale = Vector3.zero;
    }

    void Update ()
    {
        if (aniScale != null)
        {
            if (aniScale.IsDone == false)
            {
                // State comes from the target: shrinking toward 0 is Hidding, anything else
                // Showing.
                m_State = aniScale.EndValue == 0 ? UIElementState.Hidding : UIElementState.Showing;

                if (itemOverQuestionMark == false)
                {
                    rectTransform.localScale = new Vector3(aniScale.Value, aniScale.Value, 1);
                }
                else
                {
                    itemImage.rectTransform.localScale = new Vector3(aniScale.Value, aniScale.Value, 1);
                }
            }
            else
            {
                // Runs once per animation because aniScale is cleared below; each end message is
                // sent only if the matching animation was in progress.
                if(aniScale.EndValue == 0)
                {
                    if (m_State == UIElementState.Hidding)
                        MAUMessaging.Send(GameEvent.ItemsToUseWithWindowsCloseAnimationEnd);


                    m_State = UIElementState.Hidden;
                    Destroy(gameObject);
                }
                else
                {
                    if (m_State == UIElementState.Showing)
                        MAUMessaging.Send(GameEvent.ItemsToUseWithWindowsOpenAnimationEnd);

                    m_State = UIElementState.Visible;
                }

                aniScale = null;
            }
        }

        if(aniPosition != null)
        {
            if (aniPosition.IsDone == false)
            {
                // Written only while running, so a running Move overwrites any SetTargetPosition
                // placement.
                rectTransform.anchoredPosition = aniPosition.Value;
            }
        }

        ControlQuestionMarkAnis();
    }

    /// <summary>
    /// Two question-mark slots hand off to each other: a fade-in (0 to 1 over 0.8 s) turns into a
    /// fade-out (1 to 0 over 2 s), and once a fade-out passes half its time while the other slot is
    /// idle, the other slot starts fading in while growing from 0.8 to 2 over 3 s. Example from
    /// SetInventoryItem(null): slot 0 fades out from 0 s to 1 s, slot 1 fades in from 0.5 s and
    /// starts its fade-out at 1.3 s, and past 2.3 s slot 0 starts again.
    /// </summary>
    void ControlQuestionMarkAnis()
    {
        if (ShowingQuestionMark)
        {
            for (int i = 0; i < questionMarkImage.Length; i++)
            {
                if (aniQuestionMarkAlpha[i] != null)
                {
                    if (aniQuestionMarkAlpha[i].IsDone == false)
                    {
                        questionMarkImage[i].color = new Color(1, 1, 1, aniQuestionMarkAlpha[i].Value);

                        // (i + 1) % 2 means the loop expects exactly two images and two slots per
                        // array.
                        if (aniQuestionMarkAlpha[i].EndValue == 0 && aniQuestionMarkAlpha[i].ElapsedPerOne > .5f && aniQuestionMarkAlpha[(i + 1) % 2] == null && !itemOverQuestionMark)
                        {
                            questionMarkImage[(i + 1) % 2].color = Color.clear;
                            questionMarkImage[(i + 1) % 2].rectTransform.localScale = Vector3.zero;
                            aniQuestionMarkAlpha[(i + 1) % 2] = new MAUAnimatedFloat(0, 1, .8f, MAUEasingType.Linear);
                            aniQuestionMarkScale[(i + 1) % 2] = new MAUAnimatedFloat(.8f, 2, 3f, MAUEasingType.Linear);
                        }
                    }
                    else
                    {
                        if(aniQuestionMarkAlpha[i].EndValue == 1)
                        {
                            aniQuestionMarkAlpha[i] = new MAUAnimatedFloat(1, 0, 2f, MAUEasingType.Linear);
                        }
                        else
                        {
                            // A finished fade-out clears its slot; with itemOverQuestionMark set,
                            // the loop also stops instead of handing off.
                            if (itemOverQuestionMark)
                            {
                                ShowingQuestionMark = false;
                            }

                            questionMarkImage[i].color = Color.clear;
                            questionMarkImage[i].rectTransform.localScale = Vector3.zero;
                            aniQuestionMarkAlpha[i] = null;
                            aniQuestionMarkScale[i] = null;
                        }
                    }
                }

                if (aniQuestionMarkScale[i] != null)
                {
                    if (aniQuestionMarkScale[i].IsDone == false)
                    {
                        questionMarkImage[i].rectTransform.localScale = new Vector3(aniQuestionMarkScale[i].Value, aniQuestionMarkScale[i].Value, 1);
                    }
                }
            }
        }
        else
        {
            // After the loop is stopped, running fades are still applied so the fade-out started
            // by SetInventoryItem plays to the end; the arrays are null until SetInventoryItem
            // first assigns them.
            if (aniQuestionMarkAlpha != null)
            {
                for (int i = 0; i < questionMarkImage.Length; i++)
                {
                    if (aniQuestionMarkAlpha[i] != null)
                    {
                        if (aniQuestionMarkAlpha[i].IsDone == false)
                        {
                            questionMarkImage[i].color = new Color(1, 1, 1, aniQuestionMarkAlpha[i].Value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the slot immediately and grows it from 0 to 1 over 0.3 s; with an item over the
    /// question mark, only the item image grows, from zero.
    /// </summary>
    public void Show(Vector2 target, bool _itemOverQuestionMark)
    {
        rectTransform.anchoredPosition = target;

        aniScale = new MAUAnimatedFloat(0, 1, .3f, MAUInventoryManager.Instance.inventoryAnisEase);

        itemOverQuestionMark = _itemOverQuestionMark;

        if (itemOverQuestionMark)
        {
            itemImage.rectTransform.localScale = Vector2.zero;
        }


        MAUMessaging.Send(GameEvent.ItemsToUseWithWindowsOpenAnimationBegin);
    }

    /// <summary>
    /// The begin message goes out at once, the shrink starts after delay seconds from the current
    /// scale, and Update destroys the object when the scale reaches 0. HideDelay is called by name.
    /// </summary>
    public void Hide(float delay)
    {
        MAUMessaging.Send(GameEvent.ItemsToUseWithWindowsCloseAnimationBegin);

        Invoke("HideDelay", delay);
    }

    void HideDelay()
    {
        aniScale = new MAUAnimatedFloat(rectTransform.localScale.x, 0, .2f, MAUEasingType.SineEaseOut);
    }

    public void Move(Vector2 target)
    {
        // The initializer replaces the Linear easing with the inventory manager's easing.
        aniPosition = new MAUAnimatedVector2(rectTransform.anchoredPosition, target, .3f, MAUEasingType.Linear) { EasingType = MAUInventoryManager.Instance.inventoryAnisEase };
    }

    public void SetTargetPosition(Vector2 target)
    {
        rectTransform.anchoredPosition = target;
    }

    /// <summary>
    /// A non-null item shows its sprite at the info or normal size; if question marks were looping,
    /// it also sets the image to scale zero, fades both marks out over 0.2 s and stops the loop,
    /// then starts the item's HideToShowViewport coroutine. A null item hides the image and starts
    /// the loop with slot 0 fully visible, fading out over 1 s while growing from 1 to 2, and slot
    /// 1 cleared and idle.
    /// </summary>
    public void SetInventoryItem(MAUInventoryItem item)
    {
        InventoryItem = item;

        if (InventoryItem != null)
        {
            itemImage.enabled = true;

            itemImage.sprite = item.CurrentSprite;

            itemImage.rectTransform.SetSize(item.IsInfoItem ? infoItemSize : itemSize);

            if (ShowingQuestionMark)
            {
                itemImage.rectTransform.localScale = Vector3.zero;

                aniQuestionMarkAlpha = new MAUAnimatedFloat[2]
                {
                    new MAUAnimatedFloat(questionMarkImage[0].color.a, 0, .2f, MAUEasingType.SineEaseOut),
                    new MAUAnimatedFloat(questionMarkImage[1].color.a, 0, .2f, MAUEasingType.SineEaseOut)
                };

                ShowingQuestionMark = false;
            }

            StartCoroutine(InventoryItem.HideToShowViewport());
        }
        else
        {
            ShowingQuestionMark = true;

            itemImage.enabled = false;

            aniQuestionMarkAlpha = new MAUAnimatedFloat[2]
            {
                new MAUAnimatedFloat(1, 0, 1, MAUEasingType.Linear),
                null
            };

            aniQuestionMarkScale = new MAUAnimatedFloat[2]
            {
                new MAUAnimatedFloat(1, 2, 1.5f, MAUEasingType.Linear),
                null
            };

            questionMarkImage[0].color = Color.white;
            questionMarkImage[0].rectTransform.localScale = Vector3.one;

            questionMarkImage[1].color = Color.clear;
            questionMarkImage[1].rectTransform.localScale = Vector3.zero;
        }
    }
}
