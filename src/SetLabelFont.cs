/*
 * Sets the sibling UILabel's font once on Awake from GameUIControl: simhei maps to Boldface and
 * cartoon to Cartoon. Nothing is set if the label or GameUIControl is missing, and OnDestroy
 * clears the font reference.
 */
using UnityEngine;

public class SetLabelFont : MonoBehaviour
{
    public Fonts type;
    UILabel lab;
    
    void Awake()
    {
        lab = GetComponent<UILabel>();
        if (lab != null && GameUIControl.Instance!=null)
        {
            switch (type)
            {
                case Fonts.simhei:
                    lab.ambigiousFont = GameUIControl.Instance.GetFont(FontType.Boldface);
                    break;
                case Fonts.cartoon:
                    lab.ambigiousFont = GameUIControl.Instance.GetFont(FontType.Cartoon);
                    break;
            }
        }
    }

    void OnDestroy()
    {
        if (lab != null)
        {
            lab.ambigiousFont = null;
            lab = null;
        }
    }
}
