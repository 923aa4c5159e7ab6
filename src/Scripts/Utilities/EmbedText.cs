using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Scripts.Utilities
{
    /// <summary>
    /// The MonoBehaviour that will be pooled to be used for text floating above an specific gameObject.
    /// </summary>
	public class EmbedText : MonoBehaviour 
    {
        /// <summary>
        /// Reference to the Text component and the copy of the text, used to represent the glowing text.
        /// </summary>
        [SerializeField]
        Text textLabel;
        [SerializeField]
        Text textShadowLabel;

        /// <summary>
        /// The component's own reference, and a default color that will be used as
        /// default every time the component goes through the pool (set in Awake).
        /// </summary>
        [HideInInspector]
        public RectTransform rectTransform;
        Color defaultTextColor;
        Color defaultShadowTextColor;
        Color defaultTextColorFadeout;
        Color defaultShadowTextColorFadeout;
        RectTransform textShadowRectTransform;
        Vector3 defaultPosition;

        /// <summary>
        /// Initialize the cached variables. Set up the default color, and cache the component.
        /// </summary>
        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            defaultTextColor = textLabel.color;
            defaultShadowTextColor = textShadowLabel.color;
            defaultTextColorFadeout = defaultTextColor;
            defaultShadowTextColorFadeout = defaultShadowTextColor;
            // Fade-out targets are the default colors with zero alpha, so lerping changes only
            // transparency.
            defaultTextColorFadeout.a = 0f;
            defaultShadowTextColorFadeout.a = 0f;

            // Caches the shadow's RectTransform and its starting local position, which is used to
            // undo the float before reuse.
            defaultPosition = (textShadowRectTransform = textShadowLabel.rectTransform).localPosition;
        }

        /// <summary>
        /// Sets the text content.
        /// </summary>
        /// <param name="text">The text that will be floating above the location.</param>
        public void SetText(string text)
        {
            textLabel.text = text;
            textShadowLabel.text = text; //the two labels, one for the text, and the other for the background glow, contain the same text.
        }

        /// <summary>
        /// Floats and fades out the text.
        /// </summary>
        public void FloatAndFadeOut()
        {
            StartCoroutine(FloatAndFadeOutCoroutine());
        }

        /// <summary>
        /// Coroutine for floating and fading out the text.
        /// </summary>
        /// <returns>Returns the IEnumerator for the Coroutine</returns>
        IEnumerator FloatAndFadeOutCoroutine()
        {
            float progress = 0;
            Vector3 startPosition = textShadowRectTransform.position;
            Vector3 targetPosition = startPosition;
            // Floats 3 units upward in world space over the fade.
            targetPosition.y += 3;

            // The loop stops once progress passes 1. The last frame drawn may be just short of
            // fully faded.
            while (progress <= 1)
            {
                textLabel.color = Color.Lerp(defaultTextColor, defaultTextColorFadeout, progress); //transition from default color to faded out colors
                textShadowLabel.color = Color.Lerp(defaultShadowTextColor, defaultShadowTextColorFadeout, progress);
                textShadowRectTransform.position = Vector3.Lerp(startPosition, targetPosition, progress); //with a slight float effect

                // Unscaled time keeps the fade running while the game is paused. At 0.4 per
                // second, the fade lasts about 2.5 seconds.
                progress += Time.unscaledDeltaTime * 0.4f;

                yield return null;
            }

            //reset location to the text, and return it to the pool
            textShadowRectTransform.localPosition = defaultPosition;
            // Colors are left fully faded here. The next run sets them back on its first frame, at
            // progress 0.
            this.gameObject.Recycle();
        }
	}
}
