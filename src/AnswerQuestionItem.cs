/*
 * Fills one row of the reward list: the continunity value, with a localized format used only when
 * it is 5, plus the row's exp and money through localized formats.
 */
using UnityEngine;

public class AnswerQuestionItem : MonoBehaviour
{
    [SerializeField]
    private UILabel countNumber;
    [SerializeField]
    private UILabel exp;
    [SerializeField]
    private UILabel money;

    public void SetData(AnswerQuestionAward aqa)
    {
        if(aqa.continunity == 5)
        {
            countNumber.text = string.Format(Localization.Get("k5196"),aqa.continunity);
        }
        else
        {
            countNumber.text = aqa.continunity.ToString();
        }
        exp.text = string.Format(Localization.Get("k5197"), aqa.exp);
        money.text = string.Format(Localization.Get("k5198"), aqa.money);
    }
}
