/*
 * Loading panel that shows both teams' sprites, then after two seconds removes itself and runs the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_DaldedorChoasBattleLoading : MonoBehaviour
{
    [SerializeField]
    private List<UISprite> selfDaldedor;
    [SerializeField]
    private List<UISprite> enemyDaldedor;
    [SerializeField]
    private ParticleSystem circleeffect;

	
	void Start()
	{

	}

    public void SetSelfAndEnemyBattleTeam(List<string> self, List<string> enemy, Action callback)
    {
        UnifiedChange.ResetShader(circleeffect.transform);
        // The sprites are set only when both lists are non-null. self's count drives the loop, so
        // enemy and both sprite lists need at least that many entries.
        if (self != null && enemy != null)
        {
            for (int i = 0, imax = self.Count; i < imax; i++)
            {
                selfDaldedor[i].spriteName = self[i];
                enemyDaldedor[i].spriteName = enemy[i];
            }
        }
        StartCoroutine(PlayEnd(callback));
    }
    IEnumerator PlayEnd(Action callback)
    {
        // The panel is deleted before callback runs, so the callback should not depend on this
        // panel.
        yield return new WaitForSeconds(2f);
        GameUIControl.Instance.DeletePanel(gameObject);
        callback.Invoke();
    }
}
