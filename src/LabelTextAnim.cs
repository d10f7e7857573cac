/*
 * Cycles a UILabel through the localized keys in texts, waiting interval seconds between each, and
 * starts whenever the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class LabelTextAnim : MonoBehaviour
{
    [SerializeField]
    private string[] texts;

    [SerializeField]
    private float interval;

    void OnEnable()
    {
        StartCoroutine(PlayIt(GetComponent<UILabel>()));
    }

    System.Collections.IEnumerator PlayIt(UILabel lab)
    {
        // Without a label or any keys, the coroutine ends at once.
        if (lab != null && texts != null && texts.Length > 0)
        {
            int maxIndex = texts.Length - 1;
            int index = 0;

            while (true)
            {
                lab.text = Localization.Get(texts[index]);
                yield return new WaitForSeconds(interval);
                ++index;
                // Wraps back to the first key; with three keys the order is 0, 1, 2, 0.
                if (index > maxIndex)
                {
                    index = 0;
                }
            }
        }
    }
}
