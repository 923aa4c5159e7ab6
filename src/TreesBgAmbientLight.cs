using Scripts.Utilities;
using UnityEngine;

/// <summary>
/// Окружающий свет по высоте камеры: от цвета у земли к цвету на maxHeight
/// </summary>
public class TreesBgAmbientLight : Singleton<TreesBgAmbientLight> {

    [SerializeField] private Color bottomColor = Color.white; //свет у земли
    [SerializeField] private Color topColor = Color.white; //свет наверху
    [SerializeField] private float maxHeight = 1; //высота, где свет уже верхний

    public void SetAmbient(float height)
    {
        RenderSettings.ambientLight = Color.Lerp(bottomColor, topColor, height / maxHeight);
    }
}
