/*
 * Fits a string into a UI Text's rect: when the layout cannot show all of it, the text is cut and
 * an ellipsis character is appended. The method returns whether the string was cut.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.Common.Extension
{
    public static class TextExtension
    {

        /// <summary>
        /// 设置省略
        /// </summary>
        /// <param name="textComponent"></param>
        /// <param name="value"></param>
        public static bool SetTextWithEllipsis(this Text textComponent, string value)
        {
            // The string is laid out with the component's own settings at its current rect size,
            // so characterCountVisible is how many characters actually fit.
            TextGenerator textGenerator = new TextGenerator();
            RectTransform rectTransform = textComponent.GetComponent<RectTransform>();
            TextGenerationSettings generationSettings = textComponent.GetGenerationSettings(rectTransform.rect.size);
            textGenerator.PopulateWithErrors(value, generationSettings, textComponent.gameObject);
            int numberOfCharactersThatCanBeShown = textGenerator.characterCountVisible;
            string updatedText = value;
            if (value.Length > numberOfCharactersThatCanBeShown)
            {
                // One character fewer than fit is kept to leave room for the ellipsis. For
                // example, 10 visible characters of 15 gives 9 characters plus the ellipsis. Max
                // keeps a zero count from going negative.
                updatedText = value.Substring(0, Mathf.Max(0, numberOfCharactersThatCanBeShown - 1));
                updatedText += "…";
                textComponent.text = updatedText;
                return true;
            }
            textComponent.text = updatedText;
            return false;
        }
    }
}
