using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.Product
{
    /// <summary>
    /// The "public" switch and the cities the product is opened in. One toggle per city is cloned
    /// from Area/Content/Item and named after its cityId; the "ALL" entry stands for every city, so
    /// picking it clears the others and picking another city clears it.
    /// </summary>
    public class PublicArea
    {
        private const string AllId = "ALL";

        private readonly List<CityData> _cities;
        private readonly Toggle _tglOpen;
        private readonly GameObject _tips;
        private readonly List<Toggle> _toggles;
        private bool _isUpdating;

        public PublicArea(GameObject publicObj, List<CityData> cities, int isOpened)
        {
            _cities = cities ?? new List<CityData>();
            _toggles = new List<Toggle>();
            Transform root = publicObj.transform;

            _tglOpen = root.Find("TglOpen").GetComponent<Toggle>();
            _tglOpen.isOn = isOpened == 1;

            _tips = root.Find("Tips").gameObject;
            TipsTool.AddTips(_tips, TipsContent.PublicArea);

            root.Find("Area/Title").GetComponent<Text>().text = ProductContent.PublicAreaTips;
            Text noCity = root.Find("Area/NoCity").GetComponent<Text>();
            noCity.text = ProductContent.NoCity;
            noCity.gameObject.SetActive(_cities.Count == 0);

            Transform content = root.Find("Area/Content");
            GameObject item = content.Find("Item").gameObject;
            item.SetActive(false);
            foreach (CityData city in _cities)
            {
                GameObject go = Object.Instantiate(item);
                go.name = city.cityId;
                go.transform.SetParent(content, false);
                go.SetActive(true);
                go.transform.Find("Label").GetComponent<Text>().text = city.cityName;
                Toggle toggle = go.GetComponent<Toggle>();
                toggle.isOn = city.isSelected == 1;
                CityData data = city;
                toggle.onValueChanged.AddListener(isOn => OnSelectCity(data, isOn));
                _toggles.Add(toggle);
            }
        }

        /// <summary>
        /// 1 when the product is opened to the public library, otherwise 0.
        /// </summary>
        public int IsOpened
        {
            get { return _tglOpen.isOn ? 1 : 0; }
        }

        /// <summary>
        /// Every city with its isSelected (1 picked, 0 not); an "ALL" entry picked means all cities.
        /// </summary>
        public List<CityData> GetSelectCityList()
        {
            for (int i = 0; i < _toggles.Count; i++)
            {
                _cities[i].isSelected = _toggles[i].isOn ? 1 : 0;
            }
            return _cities;
        }

        private void OnSelectCity(CityData data, bool isOn)
        {
            data.isSelected = isOn ? 1 : 0;
            if (_isUpdating || !isOn)
            {
                return;
            }
            _isUpdating = true;
            bool isAll = data.cityId == AllId;
            for (int i = 0; i < _cities.Count; i++)
            {
                CityData city = _cities[i];
                if (city == data)
                {
                    continue;
                }
                // "ALL" excludes every single city, and a single city excludes "ALL".
                if (isAll || city.cityId == AllId)
                {
                    city.isSelected = 0;
                    _toggles[i].isOn = false;
                }
            }
            _isUpdating = false;
        }

        public void Dispose()
        {
            TipsTool.RemoveTips(_tips);
            foreach (Toggle toggle in _toggles)
            {
                toggle.onValueChanged.RemoveAllListeners();
            }
            _toggles.Clear();
        }
    }
}
