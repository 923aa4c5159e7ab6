/*
 * Shows one weapon model in a separate 3D preview and turns it around its up axis, either by drag
 * input or by an idle rotation coroutine. SetWeapon picks the model, swaps its materials and
 * particles by ItemState, and resets its rotation. It also sets rotateTransfrom, which OnDrag and
 * AutoRotate turn, so it must run before either of them. Enable and Disable switch the preview
 * objects and the scene's ambient light, and restore the saved ambient light when hidden.
 * OnBeginDrag stops the idle spin, and OnEndDrag starts it again from the drag speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WeaponPreview3D : Scripts.Utilities.Singleton<WeaponPreview3D>
{
    [SerializeField] private GameObject[] weapons;
    [SerializeField] private float speed;
    [SerializeField] private float idleSpeed;
    /// <summary>
    /// The largest absolute speed the idle spin may start from after a drag.
    /// </summary>
    [SerializeField] private float maxIdlespeed;
    [SerializeField] private float swipeSens;
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private Material openMaterial;
    [SerializeField] private Material closeMaterial;
    [SerializeField] private Color ambientColor;

    private List<Renderer> curWeaponSwapedRenderers;
    private Transform rotateTransfrom;
    private GameObject camGameObject;
    private GameObject weaponsGameObject;
    private Color lastAmbient;

    /// <summary>
    /// Scales drag pixels to a 1000-wide screen, so the same share of the screen turns the model by
    /// the same amount.
    /// </summary>
    private float ratioScreenX;

    private float rotX;

    float startClickTime;
    float endClickTime;

    /// <summary>
    /// Every model is taken to share the parent of weapons[0], which is switched on and off as a
    /// whole.
    /// </summary>
    private void Awake()
    {
        // For example, a 2000-pixel-wide screen gives 0.5.
        ratioScreenX = 1000f / Screen.width;

        weaponsGameObject = weapons[0].transform.parent.gameObject;
        camGameObject = GetComponentInChildren<Camera>(true).gameObject;
        lastAmbient = RenderSettings.ambientLight;

        curWeaponSwapedRenderers = new List<Renderer>();
    }

    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData ped = (PointerEventData)eventData;
        float delta = ped.delta.x;

        // For example, with speed 1, ratioScreenX 0.5 and a 100-pixel drag, rotX is 100 × 1 ×
        // 0.01745 × 0.5, or about 0.87. The result is also kept as the last drag speed for
        // OnEndDrag and Begin.
        rotX = delta * speed * Mathf.Deg2Rad * ratioScreenX;

        rotateTransfrom.Rotate(Vector3.up, -rotX);
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        PointerEventData ped = (PointerEventData)eventData;
        startClickTime = ped.clickTime;
        End();
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        PointerEventData ped = (PointerEventData)eventData;
        endClickTime = ped.clickTime;

        // The spin starts from the last frame's drag amount, limited to ±maxIdlespeed, and settles
        // at idleSpeed in the same direction.
        float startSpeed = Mathf.Clamp(rotX, -maxIdlespeed, maxIdlespeed);
        float targetSpeed = rotX > 0 ? idleSpeed : -idleSpeed;
        Begin(startSpeed, targetSpeed);
    }

    public void Begin(float startSpeed = 0f, float targetSpeed = 0f)
    {
        // A targetSpeed of 0 means "choose the direction". It follows the sign of the last drag,
        // and a rotX of 0 gives -idleSpeed.
        if(targetSpeed == 0f)
        {
            targetSpeed = rotX > 0 ? idleSpeed : -idleSpeed;
        }

        StartCoroutine(AutoRotate(startSpeed, targetSpeed));
    }

    public void End()
    {
        // This stops every coroutine on this component, and AutoRotate is the only one it starts.
        StopAllCoroutines();
    }

    public void Enable()
    {
        // The ambient light is saved first so that Disable can restore it.
        lastAmbient = RenderSettings.ambientLight;
        RenderSettings.ambientLight = ambientColor;

        weaponsGameObject.SetActive(true);
        camGameObject.SetActive(true);
        Begin(0f);
    }

    public void Disable()
    {
        // If the preview is already hidden, this returns at once, so the saved ambient light is
        // only put back once.
        if (!weaponsGameObject.activeSelf) return;

        RenderSettings.ambientLight = lastAmbient;

        End();
        weaponsGameObject.SetActive(false);
        camGameObject.SetActive(false);
    }

    IEnumerator AutoRotate(float startSpeed, float targetSpeed)
    {
        float time = Time.time;
        while (true)
        {
            // The curve is sampled at the seconds elapsed since the start, and Lerp limits its
            // result to 0–1. The speed therefore moves from startSpeed to targetSpeed as the curve
            // rises, and then holds. The loop never ends by itself, so only End stops it.
            float newSpeed = Mathf.Lerp(startSpeed, targetSpeed,
                                        curve.Evaluate(Time.time - time));
            // The speed is scaled by frame time, so with newSpeed 0.5 the model turns about 50
            // degrees per second.
            rotateTransfrom.Rotate(Vector3.up, -newSpeed * Time.deltaTime * 100);

            yield return null;
        }
    }

    public void SetWeapon(int index, ItemState state)
    {
        // Stopping the old spin first keeps two rotation coroutines from turning the new model.
        End();

        foreach (var weapon in weapons)
        {
            weapon.SetActive(false);
        }

        Transform weapon3D = weapons[index].transform.GetChild(0);

        curWeaponSwapedRenderers.Clear();

        // The renderer on the model's first child and any SkinnedMeshRenderers below it all get
        // the material for the state.
        curWeaponSwapedRenderers.Add(weapon3D.GetComponent<Renderer>());
        SkinnedMeshRenderer[] SMrenderers = weapon3D.GetComponentsInChildren<SkinnedMeshRenderer>();
        curWeaponSwapedRenderers.AddRange(SMrenderers);

        SetMaterials(ref curWeaponSwapedRenderers, state);

        // The model's own first child is treated as particles only when SetParticles finds it
        // named "particles".
        if(weapon3D.childCount > 0)
        {
            Transform particles = weapon3D.GetChild(0);
            SetParticles(ref particles, state);
        }

        weapons[index].SetActive(true);
        rotateTransfrom = weapons[index].transform;
        // Each newly selected model starts facing the default direction.
        rotateTransfrom.rotation = Quaternion.identity;

        Begin();
    }

    void SetMaterials(ref List<Renderer> renderer, ItemState state)
    {
        // States other than Open and Closed leave the materials as they are.
        switch (state)
        {
            case ItemState.Open:
                foreach (var m_renderer in renderer)
                {
                    m_renderer.material = openMaterial;
                }
                break;
            case ItemState.Closed:
                foreach (var m_renderer in renderer)
                {
                    m_renderer.material = closeMaterial;
                }
                break;
            default:
                break;
        }
    }

    void SetParticles(ref Transform particles, ItemState state)
    {
        // Only a child named exactly "particles" is switched on or off.
        if (particles.name != "particles") return;
        switch (state)
        {
            case ItemState.Open:
                particles.gameObject.SetActive(true);
                break;
            case ItemState.Closed:
                particles.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
}
