/*
 * Drives the quiz panel through its views: one is the start view, two the running quiz, three the
 * reward list, plus an end view and a quit prompt. Each correct answer draws the next question
 * from AnswerQuestData. A wrong answer, the timer running out, or a correct answer on the
 * twentieth question ends the run. answerNumber sizes the reward in EndGame, which pays into the
 * save data once it reaches 5.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAnswerQuestion : MonoSingleton<UIAnswerQuestion>
{

    [SerializeField]
    private GameObject seeAward;
    [SerializeField]
    private GameObject start;
    [SerializeField]
    private GameObject one;
    [SerializeField]
    private GameObject two;
    [SerializeField]
    private GameObject three;
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private List<UILabel> answer;
    [SerializeField]
    private List<GameObject> btn;
    [SerializeField]
    private UILabel question;
    [SerializeField]
    private UILabel mes;
    [SerializeField]
    private UILabel countDown;
    [SerializeField]
    private UILabel number;
    /// <summary>
    /// Questions drawn in this run, including the one on screen; set back to 0 at the end of a run
    /// or on quitting.
    /// </summary>
    private int answerNumber;
    private AnswerQuestion curAq;
    private bool canCountTime;
    /// <summary>
    /// Seconds left on the current question. It is reset to 60 on every draw, so the limit applies
    /// per question.
    /// </summary>
    private float countTime = 60;
    [SerializeField]
    private GameObject closeAQBtn;
    [SerializeField]
    private GameObject endObj;
    [SerializeField]
    private GameObject yesObj;
    [SerializeField]
    private UILabel questionNumLabel;
    [SerializeField]
    private UILabel awardnNumLabel;
    [SerializeField]
    private GameObject noObj;
    [SerializeField]
    private GameObject sureObj;
    [SerializeField]
    private GameObject cancleObj;
    [SerializeField]
    private GameObject cancleObjYes;
    [SerializeField]
    private GameObject cancleObjNo;
    [SerializeField]
    private GameObject closeThreeBtn;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private AnswerQuestionItem aqItem;
    private List<AnswerQuestionItem> aqItemList;

    void Awake()
    {
        // ClickAnswer tells these buttons apart by their GameObject names.
        foreach (var v in btn)
        {
            UIEventListener.Get(v.gameObject).onClick = ClickAnswer;
        }
        UIEventListener.Get(seeAward.gameObject).onClick = ClickSeeAward;
        UIEventListener.Get(start.gameObject).onClick = ClickStart;
        UIEventListener.Get(sureObj.gameObject).onClick = ClickSure;
        UIEventListener.Get(closeAQBtn.gameObject).onClick = ClickCloseAq;
        UIEventListener.Get(cancleObjYes.gameObject).onClick = ClickCloseAqYes;
        UIEventListener.Get(cancleObjNo.gameObject).onClick = ClickCloseAqNo;
        UIEventListener.Get(closeThreeBtn.gameObject).onClick = ClickCloseThree;
        UIEventListener.Get(closeBtn.gameObject).onClick = ClickExit;
    }

    private static Dictionary<string,int> aji;


    private void ClickExit(GameObject go)
    {
        GameUIControl.Instance.AllowControl();
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Confirming the quit returns to the start view and drops the run's count, so no reward is
    /// paid.
    /// </summary>
    private void ClickCloseAqYes(GameObject go)
    {
        cancleObj.SetActive(false);
        one.SetActive(true);
        answerNumber = 0;
    }

    /// <summary>
    /// Declining the quit resumes the quiz and its timer where they stopped.
    /// </summary>
    private void ClickCloseAqNo(GameObject go)
    {
        two.SetActive(true);
        cancleObj.SetActive(false);
        canCountTime=true;
    }

    /// <summary>
    /// Pauses the timer while the quit prompt is shown.
    /// </summary>
    private void ClickCloseAq(GameObject go)
    {
        two.SetActive(false);
        cancleObj.SetActive(true);
        canCountTime=false;
    }

    /// <summary>
    /// Destroys the copies made by ClickSeeAward; the template item itself is kept.
    /// </summary>
    private void ClickCloseThree(GameObject go)
    {
        for(int i = 0;i < aqItemList.Count;i++)
        {
            Destroy(aqItemList[i].gameObject);
            aqItemList[i] = null;
        }
        three.SetActive(false);
        one.SetActive(true);
    }

    /// <summary>
    /// The template item shows reward row 0, and a copy is made for each further row. Each copy is
    /// parented under the grid and rescaled to 1 before the grid lays them out.
    /// </summary>
    private void ClickSeeAward(GameObject go)
    {
        aqItemList = new List<AnswerQuestionItem>();
        two.gameObject.SetActive(false);
        one.gameObject.SetActive(false);
        three.gameObject.SetActive(true);

        aqItem.SetData(AnswerQuestData.Instance.aqData[0]);
        for (int i = 1; i < AnswerQuestData.Instance.aqData.Count; i++)
        {
            GameObject go2 = GameObject.Instantiate(aqItem.gameObject) as GameObject;
            AnswerQuestionItem aqi = go2.GetComponent<AnswerQuestionItem>();
            aqi.SetData(AnswerQuestData.Instance.aqData[i]);
            aqItemList.Add(aqi);
            aqi.transform.parent = grid.transform;
            aqi.transform.localScale = Vector3.one;
        }
        grid.Reposition();
    }

    private void ClickStart(GameObject go)
    {
        one.gameObject.SetActive(false);
        three.gameObject.SetActive(false);
        two.gameObject.SetActive(true);
        StartGame();
    }

    private void ClickSure(GameObject go)
    {
        endObj.SetActive(false);
        one.SetActive(true);


    }

    /// <summary>
    /// Buttons are matched by the names A to D. The chosen answer's text is compared with
    /// answerRight, so the shuffled order does not matter.
    /// </summary>
    private void ClickAnswer(GameObject go)
    {
        switch (go.name)
        {
            case "A":
                if (curAq.answerA == curAq.answerRight)
                {

                    SetQuestionData();
                }
                else
                {
                    EndGame();
                }
                break;
            case "B":
                if (curAq.answerB == curAq.answerRight)
                {
                    SetQuestionData();
                }
                else
                {
                    EndGame();
                }
                break;
            case "C":
                if (curAq.answerC == curAq.answerRight)
                {
                    SetQuestionData();
                }
                else
                {
                    EndGame();
                }
                break;
            case "D":
                if (curAq.answerD == curAq.answerRight)
                {
                    SetQuestionData();
                }
                else
                {
                    EndGame();
                }
                break;
        }
    }

    /// <summary>
    /// A reward needs answerNumber of at least 5. Example: five right answers and a miss on the
    /// sixth give answerNumber 6, so CountAward(6) pays rows 1 to 5. Exp is added to the save, and
    /// money goes through ChangeGold.
    /// </summary>
    private void EndGame()
    {
        canCountTime = false;
        two.SetActive(false);
        endObj.SetActive(true);
        bool b = answerNumber >= 5 ? true : false;
        yesObj.SetActive(b);
        noObj.SetActive(!b);
        if (b)
        {
            questionNumLabel.text = string.Format(Localization.Get("k5199"), answerNumber);
            List<int> number = AnswerQuestData.Instance.CountAward(answerNumber);
            awardnNumLabel.text = string.Format(Localization.Get("k5200"), number[0], number[1]);
            //加入奖励代码
            DataManager.I.currData.ChangeGold(number[1]);
            DataManager.I.currData.exp += number[0];
        }
        answerNumber = 0;
    }

    private void StartGame()
    {
        SetQuestionData();
        canCountTime = true;
    }

    private void SetQuestionData()
    {
        // After a correct answer on the twentieth question, this call ends the run instead, with
        // answerNumber still 20.
        if (answerNumber >= 20)
        {
            EndGame();
            return;
        }
        curAq = AnswerQuestData.Instance.GetQuestion();
        question.text = curAq.question;

        List<string> curAnswer = new List<string>() { curAq.answerA, curAq.answerB, curAq.answerC, curAq.answerD };
        for (int i = 0; i < answer.Count; i++)
        {
            answer[i].text = curAnswer[i];
        }
        countTime = 60;
        answerNumber += 1;
        number.text = answerNumber.ToString();
        // Shows the total for the rows below the new count: on question 3 this is rows 1 and 2.
        List<int> number2 = AnswerQuestData.Instance.CountAward(answerNumber);
        mes.text = string.Format(Localization.Get("k5201"), number2[0], number2[1]);
    }
    /// <summary>
    /// The countdown runs only while canCountTime is set, and the label shows truncated whole
    /// seconds.
    /// </summary>
    void Update()
    {
        if (canCountTime)
        {
            countTime -= Time.deltaTime;
            countDown.text = ((int)countTime).ToString();
            if (countTime <= 0)
            {
                canCountTime = false;
                EndGame();
            }
        }
    }
}
