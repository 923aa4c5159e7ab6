/*
 * Moves the camera's parent rig for each game mode, driven by EventManager events that are
 * subscribed in Awake and removed in OnDestroy. SetParametrs resets the rig and then applies the
 * pose, projection and shadow distance for the current mode. Knife spawn and thrust events glide
 * the rig along X in Endless or Y in Trees, and swipe events start follow loops that lift the rig
 * in Meditation or nudge it right in Endless. Several coroutine handle fields double as busy
 * flags: a running button move delays MoveX, and a running nudge blocks button moves. ResetCamera
 * stops every coroutine and clears those flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scripts.Utilities;

public class CameraControl : MonoBehaviour {

    /// <summary>
    /// The camera's parent; all movement in this class is applied to it, not to the camera's own
    /// transform.
    /// </summary>
    private Transform moovingTransform;
    /// <summary>
    /// Captured in Awake and restored by ResetCamera.
    /// </summary>
    private Vector3 startPos;
    private Camera cam;
    private Animator anim;
    private Generator generator;
    private GameManager gameManager;
    /// <summary>
    /// Durations in seconds, each taken from the time of its curve's last key; the move loops run
    /// until elapsed time passes them.
    /// </summary>
    private float curveLenght;
    private float curveUpLength;
    private float curveButtonMoveLenght;
    /// <summary>
    /// The X that ButtonMoveUp returns to. MoveX sets it to its target, and ButtonMoveDown sets it
    /// to the current X when no button move is running.
    /// </summary>
    private float saveMoovigTransformPosX;

    /// <summary>
    /// Lets the shake trigger fire once; ResetCamera, Restart and Revive set it again.
    /// </summary>
    private bool canCameraShake;

    /// <summary>
    /// Coroutine handles. buttonMoveCoroutine, moveXCoroutine and movingRotateLeftCoroutine are
    /// nulled when their moves finish and are read as "still running" flags.
    /// </summary>
    private Coroutine buttonMoveCoroutine;
    private Coroutine moveXCoroutine;
    private Coroutine cameraKnifeLook;
    private Coroutine movingRotateLeftCoroutine;
    private Coroutine moovindRotateUpCoroutine;
    private Coroutine moovindRotateDownCoroutine;

    
    [Header("Global settings")]
    [Space(10)]
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private AnimationCurve curveButtonMove;
    [SerializeField] private AnimationCurve curveUp;
    [SerializeField] private float offsetX;
    [SerializeField] private float offsetY;

    [Header("Meditation settings")]
    [Space(10)]
    [SerializeField] private Vector3 meditationPos;
    [SerializeField] private Vector3 meditationRot;
    /// <summary>
    /// RecalcAspectRatio in Awake overwrites all four size fields in every branch, so their
    /// inspector values are replaced at start; treesSize is used as a perspective field of view,
    /// not an orthographic size.
    /// </summary>
    [SerializeField] private float mediationSize;
    
    [Header("Endless settings")]
    [Space(10)]
    [SerializeField] private Vector3 endlessPos;
    [SerializeField] private Vector3 endlessRot;
    [SerializeField] private float endlessSize;

    [Header("Trees settings")]
    [Space(10)]
    [SerializeField] private Vector3 treesPos;
    [SerializeField] private Vector3 treesRot;
    [SerializeField] private float treesSize;

    [Header("Target settings")]
    [Space(10)]
    [SerializeField] private Vector3 targetPos;
    [SerializeField] private Vector3 targetRot;
    [SerializeField] private float targetSize;

    private void Awake() {

        //---------------------------EVENTS---------------------------//

        EventManager.onMenu += ResetCamera;
        EventManager.onFirstGeneration += SetSpawnPos;
        EventManager.onKnifeThrusted += CameraAction;
        EventManager.onKnifeSpawned += CameraAction;
        EventManager.onKnifeSwiped += CameraLook;
        EventManager.onGameOver += GameOver;
        EventManager.onRestart += Restart;
        EventManager.onKnifeRevive += Revive;

        moovingTransform = transform.parent;
        startPos = moovingTransform.position;

        cam = GetComponent<Camera>();
        anim = GetComponent<Animator>();

        // Each curve needs at least one key, since index length - 1 would otherwise be -1.
        curveLenght = curve.keys[curve.length - 1].time;
        curveUpLength = curveUp.keys[curveUp.length - 1].time;
        curveButtonMoveLenght = curveButtonMove.keys[curveButtonMove.length - 1].time;

        // Both objects are used later without null checks, so each must exist in the scene.
        generator = FindObjectOfType<Generator>();
        gameManager = FindObjectOfType<GameManager>();

        RecalcAspectRatio();
    }

    private void OnDestroy() {

        EventManager.onMenu -= ResetCamera;
        EventManager.onFirstGeneration -= SetSpawnPos;
        EventManager.onKnifeThrusted -= CameraAction;
        EventManager.onKnifeSpawned -= CameraAction;
        EventManager.onKnifeSwiped -= CameraLook;
        EventManager.onGameOver -= GameOver;
        EventManager.onRestart -= Restart;
        EventManager.onKnifeRevive -= Revive;
    }

    //--------------------------EVENTS HOTPATCH--------------------------//

    private void CameraAction(Vector3 pos, bool newTrust) {

        // In Meditation a thrust or spawn also plays the "down" animation; the flag itself is not
        // read, and control then passes to the one-argument overload.
        if (generator.mode == GameMode.Meditation){
            CameraDown();
        }
        CameraAction(pos);
    }


    private void CameraAction(Vector3 pos) {
        
        // This skips moves that are already done, compared by exact float equality. In Endless
        // only the X test applies: pos.x 100 with offsetX 20 and the rig at x 120 returns here. In
        // Trees only the Y test applies, and in other modes either match returns.
        if ((generator.mode != GameMode.Endless && moovingTransform.position.y == pos.y + offsetY) ||
            (generator.mode != GameMode.Trees && moovingTransform.position.x == pos.x + offsetX)) {
            return;
        }

        if (gameManager.gameState != GameState.GamePlay) {
            return;
        }

        // Stops a swipe follow loop so it does not fight the new move; the handle itself is not
        // nulled.
        if (cameraKnifeLook != null) {
            StopCoroutine(cameraKnifeLook);
        }

        switch (generator.mode) {
            case GameMode.Endless:
                moveXCoroutine = StartCoroutine(MoveX(pos.x + offsetX));
                break;
            case GameMode.Trees:
                // The MoveY handle is not stored, so only StopAllCoroutines in ResetCamera can end
                // it early.
                StartCoroutine(MoveY(pos.y + offsetY));
                break;
        }
    }


    /// <summary>
    /// Waits for any button move to finish, cancels the nudge, and records targetX as the new
    /// return point. It then eases from the start X by the curve value at the elapsed time: oldX
    /// 100, targetX 140 and a curve value of 0.5 give 120. Lerp clamps the curve value to 0..1, and
    /// there is no final snap, so the last position is the curve's value on the last frame within
    /// curveLenght.
    /// </summary>
    private IEnumerator MoveX(float targetX) {

        while (buttonMoveCoroutine != null) {
            yield return null;
        }

        if (movingRotateLeftCoroutine != null) {
            StopCoroutine(movingRotateLeftCoroutine);
            movingRotateLeftCoroutine = null;
        }

        saveMoovigTransformPosX = targetX;

        float oldX = moovingTransform.position.x;
        float time = Time.time;

        while (Time.time - time <= curveLenght) {

            float newX = Mathf.Lerp(oldX, targetX, curve.Evaluate(Time.time - time));

            moovingTransform.position = new Vector3(newX,
                                              moovingTransform.position.y,
                                              moovingTransform.position.z);
            yield return null;
        }

        moveXCoroutine = null;
    }

    private IEnumerator MoveY(float targetY) {

        // Sets the ambient light for the target height once, when the move starts.
        Singleton<TreesBgAmbientLight>.Instance.SetAmbient(targetY);

        float oldY = moovingTransform.position.y;
        float time = Time.time;

        while (Time.time - time <= curveLenght) {

            float newY = Mathf.Lerp(oldY, targetY, curve.Evaluate(Time.time - time));

            moovingTransform.position = new Vector3(moovingTransform.position.x,
                                              newY,
                                              moovingTransform.position.z);
            yield return null;
        }
    }


    //--------------------------EVENTS HOTPATCH--------------------------//

    private void SetSpawnPos(Transform tr) {

        // Only Endless uses the generated transform: its X plus offsetX becomes the Endless start
        // X, and SetParametrs, which resets first, applies it at once.
        if (generator.mode == GameMode.Endless) {
            endlessPos = new Vector3(tr.position.x + offsetX, endlessPos.y, endlessPos.z);
            SetParametrs();
        }
    }

    private void ResetCamera() {

        // Also ends coroutines whose handles are not cleared below, such as the follow loops and
        // the lift and descent.
        StopAllCoroutines();

        canCameraShake = true;

        moovingTransform.position = startPos;
        moovingTransform.eulerAngles = Vector3.zero;

        cam.orthographic = true;
        // A negative near plane lets the orthographic camera draw objects behind its own position.
        cam.nearClipPlane = -200;
        cam.orthographicSize = 70;

        buttonMoveCoroutine = null;
        movingRotateLeftCoroutine = null;
        moveXCoroutine = null;
    }

    public void SetParametrs(bool reset = true) {

        if (reset) {
            ResetCamera();
        }



        // In the menu GUI state, only the reset above takes effect.
        if (gameManager.GetGuiState() == GuiState.Menu) {
            return;
        }

        switch (generator.mode) {

            case GameMode.Meditation:
                cam.orthographic = true;
                cam.nearClipPlane = -200;
                cam.orthographicSize = mediationSize;
                moovingTransform.position = meditationPos;
                moovingTransform.eulerAngles = meditationRot;
                // QualitySettings.shadowDistance is a global setting, so this change applies to
                // every camera.
                QualitySettings.shadowDistance = 35;
                break;

            case GameMode.Endless:
                cam.orthographic = true;
                cam.nearClipPlane = -200;
                cam.orthographicSize = endlessSize;
                moovingTransform.position = endlessPos;
                moovingTransform.eulerAngles = endlessRot;
                QualitySettings.shadowDistance = 35;
                break;

            case GameMode.Target:
                cam.orthographic = true;
                cam.nearClipPlane = -200;
                cam.orthographicSize = targetSize;
                moovingTransform.position = targetPos;
                moovingTransform.eulerAngles = targetRot;
                QualitySettings.shadowDistance = 126;

                break;

            case GameMode.Trees:
                // Trees is the only perspective mode, and its size field is used as fieldOfView.
                cam.orthographic = false;
                cam.nearClipPlane = 128;
                cam.fieldOfView = treesSize;
                moovingTransform.position = treesPos;
                moovingTransform.eulerAngles = treesRot;
                QualitySettings.shadowDistance = 145;
                break;
        }
    }

    //--------------------------CAMERA ANIMATIONS--------------------------//

    private void CameraShake() {

        // Repeated game-over events shake only once until the flag is set again.
        if (!canCameraShake) {
            return;
        }

        canCameraShake = false;

        anim.SetTrigger("shake");
    }

    private void CameraDown() {
        anim.SetTrigger("down");
    }


    private void Revive() {
        canCameraShake = true;
    }

    private void Restart() {

        // In Menu state nothing changes, not even the shake flag. Only Meditation and Trees move
        // the rig back; Endless and Target keep their position.
        if (gameManager.gameState == GameState.Menu) {
            return;
        }

        canCameraShake = true;

        switch (generator.mode) {

            case GameMode.Meditation:

                if (cameraKnifeLook != null) {
                    StopCoroutine(cameraKnifeLook);
                }

                    if (moovindRotateDownCoroutine != null) {
                        StopCoroutine(moovindRotateDownCoroutine);
                    }

                if (moovindRotateUpCoroutine != null) {
                    StopCoroutine(moovindRotateUpCoroutine);

                }

                moovingTransform.position = meditationPos;
                break;

            case GameMode.Endless:

                break;

            case GameMode.Target:
                
                break;

            case GameMode.Trees:
                moovingTransform.position = treesPos;
                break;
        }
    }

    public AnimationCurve GetMoveCurve() {
        return curve;
    }

    public float GetTreesY() {
        return treesPos.y;
    }

    public void ButtonMoveDown() {

        // A button move is ignored while MoveX or the nudge is running.
        if (moveXCoroutine != null || movingRotateLeftCoroutine != null) {
            return;
        }

        // A repeated press retargets from the saved X, so the offset does not build up: with the
        // saved X at 100, every press aims at 150.
        if (buttonMoveCoroutine != null) {
            StopCoroutine(buttonMoveCoroutine);
        } else {
            saveMoovigTransformPosX = moovingTransform.position.x;
        }

        buttonMoveCoroutine = StartCoroutine(ButtonMove(saveMoovigTransformPosX + 50));
    }

    public void ButtonMoveUp() {

        if (moveXCoroutine != null || movingRotateLeftCoroutine != null) {
            return;
        }

        if (buttonMoveCoroutine != null) {
            StopCoroutine(buttonMoveCoroutine);
        }

        // Returns to the saved X, which MoveX also updates after a thrust.
        buttonMoveCoroutine = StartCoroutine(ButtonMove(saveMoovigTransformPosX));
    }

    private IEnumerator ButtonMove(float targetX) {

        // This exits while a nudge runs; the method does not clear its handle in that case.
        if (movingRotateLeftCoroutine != null) {
            yield break;
        }

        float oldX = moovingTransform.position.x;
        float time = Time.time;

        while (Time.time - time <= curveButtonMoveLenght) {

            float newX = Mathf.Lerp(oldX, targetX, curveButtonMove.Evaluate(Time.time - time));

            moovingTransform.position = new Vector3(newX,
                                              moovingTransform.position.y,
                                              moovingTransform.position.z);
            yield return null;
        }

        buttonMoveCoroutine = null;
    }

    //--------------------------CAMERA KNIFE LOOK--------------------------//

    private void CameraLook() {

        // On a swipe, restarts the follow loop for Meditation or Endless; other modes get no
        // follow loop.
        if (gameManager.GetGeneratorMode() == GameMode.Meditation) {

            if (cameraKnifeLook != null) {
                StopCoroutine(cameraKnifeLook);
            }

            cameraKnifeLook = StartCoroutine(CameraKnifeLookZen());

        } else if (gameManager.GetGeneratorMode() == GameMode.Endless) {

            if (cameraKnifeLook != null) {
                StopCoroutine(cameraKnifeLook);
            }

            cameraKnifeLook = StartCoroutine(CameraKnifeLookEndless());
        }
    }

    private IEnumerator CameraKnifeLookZen() {

        float curY = gameManager.GetKnifePositionY();
        moovindRotateUpCoroutine = null;
        moovindRotateDownCoroutine = null;

        while (true) {


            // Knife height 35 and speed 50 are the thresholds. Rising above 35 faster than 50
            // starts the lift once. Once a lift has started, falling below 35 faster than -50
            // stops it, starts the descent and ends this loop.
            if (gameManager.GetKnifePositionY() > 35 && gameManager.GetKnifeVelocityY() > 50) {

                if (moovindRotateUpCoroutine == null) {
                    moovindRotateUpCoroutine = StartCoroutine(MovingRotateUp());
                }

            } else if (moovindRotateUpCoroutine != null && 
                       gameManager.GetKnifePositionY() < 35 &&
                       gameManager.GetKnifeVelocityY() < -50) {

                StopCoroutine(moovindRotateUpCoroutine);

                if (moovindRotateDownCoroutine == null) {
                    moovindRotateDownCoroutine = StartCoroutine(MovingRotateDown());
                }

                StopCoroutine(cameraKnifeLook);
            }

            curY = gameManager.GetKnifePositionY();
            yield return null;
        }
    }

    private IEnumerator CameraKnifeLookEndless() {
        // The trigger point is fixed at the swipe: a knife at x 200 sets 245. Past that point the
        // loop waits for the nudge to finish, clears its handle and stops itself.
        float targetX = gameManager.GetKnifePositionX() + 45;

        while (true) {

            if (gameManager.GetKnifePositionX() > targetX) {

                yield return movingRotateLeftCoroutine = StartCoroutine(MovingRotateLeft());
                movingRotateLeftCoroutine = null;
                StopCoroutine(cameraKnifeLook);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Eases Y from meditationPos.y to the absolute height 23, with X and Z pinned to
    /// meditationPos. It yields before each step, so the first change comes on the next frame.
    /// </summary>
    private IEnumerator MovingRotateUp() {

        float time = Time.time;

        while(Time.time - time <= curveUpLength) {
            yield return null;
            float newY = Mathf.Lerp(meditationPos.y + 0, 23, curveUp.Evaluate(Time.time - time));
            moovingTransform.position = new Vector3(meditationPos.x, newY, meditationPos.z);
        }
    }

    private IEnumerator MovingRotateDown() {

        // Starts from wherever the lift left the rig, so an interrupted lift still descends
        // smoothly.
        float startY = moovingTransform.position.y;

        float time = Time.time;

        while (Time.time - time <= curveUpLength) {

            yield return null;
            float newY = Mathf.Lerp(startY, meditationPos.y, curveUp.Evaluate(Time.time - time));
            moovingTransform.position = new Vector3(meditationPos.x, newY, meditationPos.z);
        }
    }

    /// <summary>
    /// The nudge is skipped while a button move is running, and it returns without clearing
    /// movingRotateLeftCoroutine in that case.
    /// </summary>
    private IEnumerator MovingRotateLeft() {

        if (buttonMoveCoroutine != null) {
            yield break;
        }

        float time = Time.time;
        float start = moovingTransform.position.x;
        // A fixed 15-unit nudge: start 120 gives target 135, with Y and Z taken from endlessPos.
        float target = start + 15;
        
        while (Time.time - time <= curveUpLength) {

            yield return null;

            float newX = Mathf.Lerp(start, target, curveUp.Evaluate(Time.time - time));
            moovingTransform.position = new Vector3(newX, endlessPos.y, endlessPos.z);
        }

        movingRotateLeftCoroutine = null;
    }

    private void RecalcAspectRatio() {

        // Width over height, so portrait screens give values below 1.
        float ar = (float)Screen.width / Screen.height;

        if (ar >= 3f / 4f) {

            mediationSize = 32;
            endlessSize = 43;
            treesSize = 41;
            targetSize = 77;

        } else if (ar < 3f / 4f && ar > 0.57f) {

            // Linear between 0.57 and 0.75 (a span of 0.18), rounded down: ar 0.66 gives step 0.5,
            // so mediationSize = floor(34.5) = 34.
            float step = (ar - 0.57f) / 0.18f;

            mediationSize = Mathf.Floor(Mathf.Lerp(37, 32, step));
            endlessSize = Mathf.Floor(Mathf.Lerp(48, 43, step));
            treesSize = Mathf.Floor(Mathf.Lerp(46, 41, step));
            targetSize = Mathf.Floor(Mathf.Lerp(82, 77, step));

        } else if (ar <= 0.57f && ar >= 11f / 20f) {

            mediationSize = 37;
            endlessSize = 48;
            treesSize = 46;
            targetSize = 82;

        } else if (ar < 11f / 20f && ar > 0.5f) {

            // Linear between 0.5 and 0.55, rounded up: ar 0.525 gives step 0.5, so mediationSize =
            // ceil(39.5) = 40 and targetSize = 86.
            float step = (ar - 0.5f) / 0.050000012f;
            mediationSize = Mathf.Ceil(Mathf.Lerp(42, 37, step));
            endlessSize = Mathf.Ceil(Mathf.Lerp(53, 48, step));
            treesSize = Mathf.Ceil(Mathf.Lerp(51, 46, step));
            targetSize = Mathf.Ceil(Mathf.Lerp(90, 82, step));

        } else if (ar <= 0.5f) {

            mediationSize = 42;
            endlessSize = 53;
            treesSize = 51;
            targetSize = 90;
        }
    }

    /// <summary>
    /// The collider is not used; a game over only triggers the one-time shake.
    /// </summary>
    private void GameOver(ref Collider col) {
        CameraShake();
    }
}
