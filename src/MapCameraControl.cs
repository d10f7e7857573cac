/*
 * Moves this map camera to a map node with DOTween, or back to its start, while a coroutine tracks
 * the tile under the camera. Awake records the starting local position, which serves both as the
 * offset added to node positions and as the return target. isMoveing blocks overlapping moves.
 * Each tween's completion clears the flag, stops the tile watcher and runs the optional callback.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MapCameraControl : MonoBehaviour {

    /// <summary>
    /// 实例
    /// </summary>
    /// <value>实例</value>
    public static MapCameraControl Instance{ get; private set; }

    /// <summary>
    /// 当前游戏相机
    /// </summary>
    /// <value>The main camera.</value>
    public Camera mCamera{ get; private set; }

    void Awake(){
        Instance = this;
        this.mCamera = this.GetComponent<Camera>();
        // Captured once, so later moves always measure from the camera's position at Awake.
        cameraPos = this.transform.localPosition;
    }

    void OnDestroy(){
        Instance = null;
        this.mCamera = null;
    }


    /// <summary>
    /// 控制地图的显示于隐藏
    /// </summary>
    /// <param name="bShow">If set to <c>true</c> b show.</param>
    public void ShowMap(bool bShow){
        this.gameObject.SetActive(bShow);
    }
    Vector3 cameraPos;

    /// <summary>
    /// 是否正在移动
    /// </summary>
    /// <value><c>true</c> if is moveing; otherwise, <c>false</c>.</value>
    public bool isMoveing{ get; private set; }


    public void Come(int x, int y)
    {
        Come(x, y, null);
    }

    /// <summary>
    /// 移动到地图点
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">Y.</param>
    public void Come(int x, int y, System.Action fl)
    {
        // While a move runs, the call is ignored entirely and its callback never fires.
        if (!isMoveing)
        {
            isMoveing = true;
            Vector3 targPos = MapManager.Instance.GetMapNodeWorldPos(x, y, 9);
            // Adding the start offset keeps the same framing relative to the node that the camera
            // had over the origin.
            targPos += cameraPos;

            var tween = this.transform.DOMove(targPos, 0.8f);
            StartCoroutine(CheckMapAnim());
            tween.OnComplete(() => {
                isMoveing = false;

                // Ends the endless CheckMapAnim loop, and any other coroutine running on this
                // component.
                this.StopAllCoroutines();
                if (null != fl)
                {
                    fl();
                }
            });
        }
    }


    public void Back()
    {
        Back(null);
    }


    /// <summary>
    /// 从当前位置 返回到 相机初始位置
    /// </summary>
    /// <param name="fl">完成回调</param>
    public void Back(System.Action fl)
    {
        if (!isMoveing)
        {
            isMoveing = true;

            // Local move back to the recorded start, undoing the offset travel from Come.
            var tween = this.transform.DOLocalMove(cameraPos, 0.8f);
            StartCoroutine(CheckMapAnim());

            tween.OnComplete(() => {
                isMoveing = false;

				this.StopAllCoroutines();

                if (null != fl)
                {
                    fl();
                }
            });

        }
    }


    private IEnumerator CheckMapAnim()
    {
        int rx = 0, ry = 0;
        MapManager mapMar = MapManager.Instance;
        tk2dTileMap tmap = mapMar.currMap.eventMap;
        // Runs once per frame until a tween's completion handler stops it.
        while (true)
        {
            int x, y;
            tmap.GetTileAtPosition(this.transform.position, out x, out y);
            // Reports only when the tile changes; since rx and ry start at 0, the first frame
            // reports unless the camera begins over tile (0, 0).
            if (x != rx || y != ry)
            {
                mapMar.CheckMapAnimShow(x, y, 19, 11);
                rx = x;
                ry = y;
            }


            yield return null;
        }
    }

}
