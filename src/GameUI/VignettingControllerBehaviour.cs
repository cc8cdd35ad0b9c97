/*
 * Keeps all vignette images on one shared colour, using the first image's colour as the reference.
 * SetColor replaces the RGB and keeps that image's alpha, and SetOpacity replaces the alpha and
 * keeps its RGB. Awake starts them at OPACITY_NORMAL. Both methods need at least one image in the
 * array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    public class VignettingControllerBehaviour : MonoBehaviourSingleton<VignettingControllerBehaviour>
    {
        public Image[] vignetteImages;
        public const float OPACITY_NORMAL = 0.6f;

        void Awake()
        {
            SetOpacity(OPACITY_NORMAL);
        }

        public void SetColor(Color color)
        {
            Color colorWithAlpha = new Color(color.r, color.g, color.b, vignetteImages[0].color.a);
            foreach (Image vignetteImage in vignetteImages)
            {
                vignetteImage.color = colorWithAlpha;
            }
        }

        public void SetOpacity(float value)
        {
            Color colorWithOpacity = new Color(vignetteImages[0].color.r, vignetteImages[0].color.g,
                vignetteImages[0].color.b, value);
            foreach (Image vignetteImage in vignetteImages)
            {
                vignetteImage.color = colorWithOpacity;
            }
        }
    }
}
