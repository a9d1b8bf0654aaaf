using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.ModelDetail.SelectBar
{
    /// <summary>
    /// One entry of the SelectBar list: holds the dictionary entry it stands for and shows its
    /// name in the Text child.
    /// </summary>
    public class LevelItem : MonoBehaviour
    {
        private string _levelName = string.Empty;

        public ModelAttType AttributType { get; set; }

        public string LevelName
        {
            get { return _levelName; }
            set
            {
                _levelName = value;
                Text label = GetComponentInChildren<Text>(true);
                if (label != null)
                {
                    label.text = value;
                }
            }
        }
    }
}
