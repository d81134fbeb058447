/*
 * Handles an NGUI input field. A click re-applies the field's text one frame later, and each
 * change strips surrogate characters from the text.
 */
namespace Profile
{
    using System.Collections;
    using UnityEngine;
    
    public class ResponceInput : MonoBehaviour
    {
        public UIInput uiInput;
        private string inputValue;

        public ResponceInput()
        {
        }

        public void OnClick()
        {
            base.StartCoroutine(this.SetWait());
        }

        private IEnumerator SetWait()
        {
            // Yielding a plain bool only waits one frame; the value itself is not checked.
            yield return this.uiInput.isSelected;
            this.inputValue = this.uiInput.value;
            this.uiInput.value = null;
            this.uiInput.value += this.inputValue;
        }

        public void InputValueOnChange()
        {
            string text = string.Empty;
            char[] array = this.uiInput.value.ToCharArray();
            for (int i = 0; i < this.uiInput.value.Length; i++)
            {
                // Both halves of each surrogate pair are skipped, so characters such as emoji are
                // removed whole: "a" + emoji + "b" becomes "ab".
                if (char.IsSurrogate(array[i]))
                {
                    continue;
                }
                text += array[i];
            }
            this.uiInput.value = text;
        }
    }
}
