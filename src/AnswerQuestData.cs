/*
 * Holds the quiz question pool and the reward table, both filled in the inspector. GetQuestion
 * picks a random question not yet shown in the current cycle, shuffles its answers in place and
 * returns it. CountAward totals reward rows for a given run length. The shown-id list is created
 * in Start, so GetQuestion relies on Start having run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnswerQuestData : MonoSingleton<AnswerQuestData>
{

    public List<AnswerQuestion> aq = new List<AnswerQuestion>();
    public List<AnswerQuestionAward> aqData = new List<AnswerQuestionAward>();
    private List<string> isShowQuestion; 
    private int countExp;
    private int countMoney;
    void Start()
    {
        isShowQuestion = new List<string>();
    }

    void Update()
    {

    }

    public AnswerQuestion GetQuestion()
    {
      
        int rd = Random.Range(0, aq.Count);

        while (true)
        {
            // Draws again until it finds an id that is not in the shown list; ids are compared as
            // strings.
            if (isShowQuestion.IndexOf(aq[rd].id) != -1)
            {
                rd = Random.Range(0, aq.Count);
            }
            else
            {
                break;
            }
        }
        isShowQuestion.Add(aq[rd].id);
        // Once every question has been drawn, the list is emptied. With 10 questions, the tenth
        // draw clears it and the eleventh can pick any of the ten.
        if (isShowQuestion.Count >= aq.Count)
        {
            isShowQuestion = new List<string>();
        }
        // The answers are reordered on the pool entry itself, so the new order stays until that
        // question is drawn again.
        aq[rd].RandomAnswer();
        return aq[rd];
    }

    public List<int> CountAward(int awardNum)
    {
        countExp = 0; countMoney = 0;
        // Sums rows 1 to awardNum - 1 and skips row 0. For awardNum 5 it adds rows 1 to 4; for
        // awardNum 1 or less it returns {0, 0}. The result is {exp, money}.
        for (int i = 1; i < awardNum; i++)
        {
            countExp += aqData[i].exp;
            countMoney += aqData[i].money;
        }
        return new List<int>() { countExp, countMoney };
    }

    void OnDestroy()
    {
        isShowQuestion = null;
    }

}

[System.Serializable]
public class AnswerQuestion
{
    public string question = string.Empty;
    public string answerA = string.Empty;
    public string answerB = string.Empty;
    public string answerC = string.Empty;
    public string answerD = string.Empty;
    public string answerRight = string.Empty;
    public string id = string.Empty;

    public void RandomAnswer()
    {
        List<string> answer = new List<string>() { answerA, answerB, answerC, answerD };
        // Makes two random swaps, and either may pick the same slot twice, so the order can come
        // out unchanged. The right answer is later matched by text, not by slot.
        for (var i = 0; i < 2; i++)
        {
            int r1 = Random.Range(0, answer.Count);
            int r2 = Random.Range(0, answer.Count);
            string tmp = answer[r1];
            answer[r1] = answer[r2];
            answer[r2] = tmp;
        }
        answerA = answer[0];
        answerB = answer[1];
        answerC = answer[2];
        answerD = answer[3];
    }
}

[System.Serializable]
public class AnswerQuestionAward
{
    public int continunity = 0;
    public int exp = 0;
    public int money = 0;
    public string id = string.Empty;
}
