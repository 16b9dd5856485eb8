    /*
     * Moves the camera each frame toward the target, or toward a fixed boss-battle position with a
     * decaying sine shake, and eases the orthographic size toward the matching zoom. Other code
     * drives it through the static instance, and LerpBackToOriginalCamera gives two seconds of
     * slower following after a fight.
     */
    using System.Collections;
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public static MoveCamera instance;
    public GameObject target;
    /// <summary>
    /// Shake amplitude in world units; it decays every frame and only offsets the boss-battle
    /// position.
    /// </summary>
    private float _remainingShake = 0;
    [SerializeField] private float _shakeFalloff = 0.82f;
    [SerializeField] private float _shakeSpeed = 20;

    [SerializeField] private Vector3 _bossCamera;
    [SerializeField] private float _bossCameraDistance = 11f;
    private float _originalCameraDistance;
    private bool _inBossBattle = false;
    private bool _needToSlowLerp = false;

    private void Awake()
    { 
        instance = this;
        // Captured before any zoom runs, so normal mode can return to the starting size.
        _originalCameraDistance = instance.gameObject.GetComponent<Camera>().orthographicSize;
    }

    private void Update()
    {
        float x = target.transform.position.x;
        float y = target.transform.position.y;

        float offsetX = Mathf.Sin(Time.time * _shakeSpeed) * _remainingShake;
        float offsetY = Mathf.Sin(Time.time * (_shakeSpeed * 1.25f)) * _remainingShake;
        // Decay is per frame, not per second: a shake of 1 becomes 0.82, then about 0.67, then
        // 0.55.
        _remainingShake *= _shakeFalloff;

        Vector3 bossPos = new Vector3(_bossCamera.x + offsetX, _bossCamera.y + offsetY, _bossCamera.z);
        Vector3 normalPos = new Vector3(x, y, -10);
        float currCamSize = instance.gameObject.GetComponent<Camera>().orthographicSize;

        float resetSpeed = Time.deltaTime * 6;
        float bossLerpSpeed = Time.deltaTime * 1.75f;

        if (_inBossBattle)
        {
            if (transform.position != bossPos) {
                transform.position = Vector3.Lerp(transform.position, bossPos, bossLerpSpeed); 
            }

            // A one-unit tolerance band: with a boss distance of 11, sizes between 10 and 12 start
            // no resize.
            if (currCamSize < _bossCameraDistance-1 || currCamSize > _bossCameraDistance+1) 
                StartCoroutine(ResetCamDistance(currCamSize, _bossCameraDistance, resetSpeed));
        }
        else if (_needToSlowLerp)
        {
            transform.position = Vector3.Lerp(transform.position, normalPos, bossLerpSpeed);
            // The coroutine clears the slow-follow flag two seconds later, returning to the faster
            // normal follow.
            StartCoroutine(WaitForLerp());
        }
        else 
        {
            if (transform.position != normalPos) 
                transform.position = Vector3.Lerp(transform.position, normalPos, Time.deltaTime * 8);

            if (currCamSize < _originalCameraDistance-1 || currCamSize > _originalCameraDistance+1)
                StartCoroutine(ResetCamDistance(currCamSize, _originalCameraDistance, resetSpeed));
        }
    }

    public void UpdateShake(float shakeAmt) => _remainingShake = shakeAmt;
    public void StartBossBattle() => _inBossBattle = true;
    /// <summary>
    /// Returns the assigned value, so the result is always false.
    /// </summary>
    public bool EndBossBattle() => _inBossBattle = false;
    public void LerpBackToOriginalCamera() => _needToSlowLerp = true;
    private IEnumerator WaitForLerp()
    {
        yield return new WaitForSeconds(2);
        _needToSlowLerp = false;
    }
    private IEnumerator ResetCamDistance(float oldSize, float newSize, float time)
    {
        float elapsed = 0.0f;

        // Runs over the given duration, which Update passes as six frame times, about 0.1 s at 60
        // fps.
        while (elapsed <= time)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / time);
            instance.gameObject.GetComponent<Camera>().orthographicSize = Mathf.Lerp(oldSize, newSize, t);
            yield return null;
        }
    }
}
