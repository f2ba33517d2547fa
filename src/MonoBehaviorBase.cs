/*
 * Turns raw mouse input into down, up, click and double-click events for the left, right and
 * middle buttons. Nothing runs by itself: a subclass or owner must call OnUpdate once per frame. A
 * press records the pointer position; on release, a click fires only if the pointer moved under 2
 * pixels since the press, and a double click also needs the previous click within
 * DoubleClickInterval seconds and within 2 pixels of it.
 */
using System;
using UnityEngine;

/// <summary>
/// よく使う処理をまとめたクラス
/// </summary>
public class MonoBehaviorBase : MonoBehaviour
{
    //---UIイベント
    public delegate void OnMouseButtonEventHandler();         ///<イベント用デリゲート

    public event OnMouseButtonEventHandler OnLButtonDown = null;
    public event OnMouseButtonEventHandler OnRButtonDown = null;
    public event OnMouseButtonEventHandler OnMButtonDown = null;

    public event OnMouseButtonEventHandler OnLButtonUp = null;
    public event OnMouseButtonEventHandler OnRButtonUp = null;
    public event OnMouseButtonEventHandler OnMButtonUp = null;

    public event OnMouseButtonEventHandler OnLButtonClick = null;
    public event OnMouseButtonEventHandler OnRButtonClick = null;
    public event OnMouseButtonEventHandler OnMButtonClick = null;

    public event OnMouseButtonEventHandler OnLButtonDblClick = null;
    public event OnMouseButtonEventHandler OnRButtonDblClick = null;
    public event OnMouseButtonEventHandler OnMButtonDblClick = null;
    //---ダブルクリックの受付時間
    private double doubleClickInterval = 0.4f;                  ///<ダブルクリックの時間
    public double DoubleClickInterval
    {
        get
        {
            return (doubleClickInterval);
        }
        set
        {
            doubleClickInterval = value;
        }
    }
    //---クリック判定のピクセル数
    private float clickPixelBuffer = 2.0f;                          ///<クリックの幅

    //---
    private Vector3 LButtonDownPos = Vector3.zero;                  ///<LButtonDown位置
    private Vector3 RButtonDownPos = Vector3.zero;                  ///<RButtonDown位置
    private Vector3 MButtonDownPos = Vector3.zero;                  ///<MButtonDown位置

    private Vector3 LButtonClickPos = Vector3.zero;                  ///<LButtonClick位置
    private Vector3 RButtonClickPos = Vector3.zero;                  ///<RButtonClick位置
    private Vector3 MButtonClickPos = Vector3.zero;                  ///<MButtonClick位置

    /// <summary>
    /// MinValue makes the first interval enormous, so the first click can never be a double click.
    /// </summary>
    private DateTime LButtonLastClickTime = DateTime.MinValue;      ///<LButtonLastClick
    private DateTime RButtonLastClickTime = DateTime.MinValue;      ///<RButtonLastClick
    private DateTime MButtonLastClickTime = DateTime.MinValue;      ///<MButtonLastClick

    /// <summary>
    /// UI更新
    /// </summary>
    public void OnUpdate()
    {
        //---LBUTTONダウン
        if (Input.GetMouseButtonDown(0))
        {
            LButtonDownPos = Input.mousePosition;
            if (OnLButtonDown != null)
            {
                OnLButtonDown.Invoke();
            }
        }

        //---RBUTTONダウン
        if (Input.GetMouseButtonDown(1))
        {
            RButtonDownPos = Input.mousePosition;
            if (OnRButtonDown != null)
            {
                OnRButtonDown.Invoke();
            }
        }

        //---MBUTTONダウン
        if (Input.GetMouseButtonDown(2))
        {
            MButtonDownPos = Input.mousePosition;
            if (OnMButtonDown != null)
            {
                OnMButtonDown.Invoke();
            }
        }

        //---LBUTTONアップ
        if (Input.GetMouseButtonUp(0))
        {
            if (OnLButtonUp != null)
            {
                OnLButtonUp.Invoke();
            }
        }

        //---RBUTTONアップ
        if (Input.GetMouseButtonUp(1))
        {
            if (OnRButtonUp != null)
            {
                OnRButtonUp.Invoke();
            }
        }

        //---MBUTTONアップ
        if (Input.GetMouseButtonUp(2))
        {
            if (OnMButtonUp != null)
            {
                OnMButtonUp.Invoke();
            }
        }

        //---LBUTTONクリック
        if (Input.GetMouseButtonUp(0))
        {
            // Measured from the press position recorded above; a drag of 2 pixels or more fires up
            // but no click.
            if ((Input.mousePosition - LButtonDownPos).magnitude < clickPixelBuffer)
            {
                if (OnLButtonClick != null)
                {
                    // The single-click event fires on every click, including the second click of a
                    // double click.
                    OnLButtonClick.Invoke();
                }
                // Time since the previous accepted click; e.g. clicks 0.3 s apart give 0.3, under
                // the 0.4 s default, so the double click fires.
                var interval = (DateTime.Now - this.LButtonLastClickTime).TotalSeconds;
                if (interval < this.doubleClickInterval)
                {
                    if ((Input.mousePosition - LButtonClickPos).magnitude < clickPixelBuffer)
                    {
                        if (OnLButtonDblClick != null)
                        {
                            OnLButtonDblClick.Invoke();
                        }
                    }
                }
                // Updated after every click, so a third quick click also fires a double click
                // paired with the second.
                LButtonLastClickTime = DateTime.Now;
                this.LButtonClickPos = Input.mousePosition;
            }
        }

        //---RBUTTONクリック
        if (Input.GetMouseButtonUp(1))
        {
            // The right and middle buttons follow the same rules as the left, each with its own
            // positions and timer.
            if ((Input.mousePosition - RButtonDownPos).magnitude < clickPixelBuffer)
            {
                if (OnRButtonClick != null)
                {
                    OnRButtonClick.Invoke();
                }
                var interval = (DateTime.Now - this.RButtonLastClickTime).TotalSeconds;
                if (interval < this.doubleClickInterval)
                {
                    if ((Input.mousePosition - RButtonClickPos).magnitude < clickPixelBuffer)
                    {
                        if (OnRButtonDblClick != null)
                        {
                            OnRButtonDblClick.Invoke();
                        }
                    }
                }
                RButtonLastClickTime = DateTime.Now;
                RButtonClickPos = Input.mousePosition;
            }
        }

        //---MBUTTONクリック
        if (Input.GetMouseButtonUp(2))
        {
            if ((Input.mousePosition - MButtonDownPos).magnitude < clickPixelBuffer)
            {
                if (OnMButtonClick != null)
                {
                    OnMButtonClick.Invoke();
                }
                var interval = (DateTime.Now - this.MButtonLastClickTime).TotalSeconds;
                if (interval < this.doubleClickInterval)
                {
                    if ((Input.mousePosition - MButtonClickPos).magnitude < clickPixelBuffer)
                    {
                        if (OnMButtonDblClick != null)
                        {
                            OnMButtonDblClick.Invoke();
                        }
                    }
                }
                MButtonLastClickTime = DateTime.Now;
                this.MButtonClickPos = Input.mousePosition;
            }
        }
    }

}
