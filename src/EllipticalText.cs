/*
 * A Text behaviour that shows its content cut with an ellipsis and reveals the whole content on
 * hover. Init strips whitespace, fits the result through SetTextWithEllipsis, and remembers
 * whether it was cut. Pointer enter raises the show event only for cut content, while exit always
 * raises hide. Init reads _text, so it must run after Awake.
 */
using System.Text.RegularExpressions;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Common.Extension;
using Assets.QuateDor.ZHouse.View;
using Assets.QuateDor.ZHouse.View.FullText;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

/// <summary>
/// 带省略号的文本
/// </summary>
public class EllipticalText : BehaviourBase
{
    /// <summary>
    /// The stripped full string, sent to the popup instead of the shortened display text.
    /// </summary>
    private string _content;
    private Text _text;
    private bool _showElliptical;

    protected override void Awake()
    {
        base.Awake();
        _text = GetComponent<Text>();
        if (_text == null)
        {
            Debug.Log("当前对象无Text组件");
        }
    }
   
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="content"></param>
    public void Init(string content)
    {
        // Every whitespace character is then removed, so "a b\nc" becomes "abc". A null argument
        // makes Regex.Replace throw.
        _content = content;
        // 空格字符在Windows平台野指针
        _content = Regex.Replace(_content, @"\s", string.Empty);
        // True only when the content did not fit, which gates OnEnter.
        _showElliptical = _text.SetTextWithEllipsis(_content);
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        EventListener.Get<ClickListener>(gameObject).OnEnter = OnEnter;
        EventListener.Get<ClickListener>(gameObject).OnExit = OnExit;
    }
    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        EventListener.Get<ClickListener>(gameObject).OnEnter -= OnEnter;
        EventListener.Get<ClickListener>(gameObject).OnExit -= OnExit;
    }


    private void OnEnter(GameObject go)
    {
        if (_text == null)
        {
            return;
        }
        // 是否需要展示完成文本
        if (!_showElliptical)
        {
            return;
        }
        var info = new FullTextInfo()
        {
            Name = _content,
            IsShow = true,
            TagetPos = transform.position,
            MaxWidth = 210,
        };
        EventDispatcher.Trigger(ViewEventKey.UpdataFullText, info);
    }
    /// <summary>
    /// Always sends hide, so a popup opened by OnEnter is closed.
    /// </summary>
    private void OnExit(GameObject go)
    {
        if (_text == null)
        {
            return;
        }
        var info = new FullTextInfo()
        {
            Name = _content,
            IsShow = false,
            TagetPos = transform.position,
            MaxWidth = 210,
        };
        EventDispatcher.Trigger(ViewEventKey.UpdataFullText, info);
    }
}
