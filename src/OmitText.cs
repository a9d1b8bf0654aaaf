/*
 * Each frame cuts the sibling Text to CampCount characters plus OmitString when it is longer.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

/// <summary>
/// 截断文字
/// </summary>
public class OmitText : BehaviourBase
{
    private Text _text;
    public string OmitString = "...";
    public int CampCount = 5;

    protected override void Awake()
    {
        base.Awake();
        _text = GetComponent<Text>();
    }

    public void Update()
    {
        // e.g. with 5 and "abcdefgh" the text becomes "abcde..."; each later frame cuts it again
        // to the same string.
        if (_text.text.Length > CampCount)
        {
            _text.text = _text.text.Remove(CampCount) + OmitString;
        }
    }

}
