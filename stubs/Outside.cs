// Stand-in for the outside libraries the game uses (not the real ones): Standard Assets' FirstPersonController, iTween, the ad network SDK, the analytics service.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    // Moves by the stick axes "DX"/"DY" at m_RunSpeed while its CharacterController is enabled; "Mouse X" turns
    // the body, "Mouse Y" tilts the child camera.
    public class FirstPersonController : MonoBehaviour
    {
        public float m_RunSpeed = 10, m_JumpSpeed = 10;
        public bool playingSteps = true;
        const float lookDegrees = 2f;
        float pitch;

        void Update()
        {
            CharacterController cc = GetComponent<CharacterController>();
            if (cc == null || !cc.enabled) return;
            Vector3 move = (transform.right * Input.GetAxis("DX") + transform.forward * Input.GetAxis("DY")) * m_RunSpeed * Time.deltaTime;
            // Sets the position directly, so walls, gravity and m_JumpSpeed have no effect; the
            // Standard Assets controller moves through CharacterController.Move, with gravity and
            // jumping.
            transform.position += new Vector3(move.x, 0, move.z);
            float mx = Input.GetAxis("Mouse X"), my = Input.GetAxis("Mouse Y");
            if (mx != 0) transform.Rotate(0, mx * lookDegrees, 0);
            Camera cam = GetComponentInChildren<Camera>();
            if (my != 0 && cam != null)
            {
                pitch = Mathf.Clamp(pitch - my * lookDegrees, -90, 90);
                cam.transform.localRotation = Quaternion.Euler(pitch, 0, 0);
            }
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    // Before Initialize nothing shows (Failed); after it an ad "shows" at once and ends as watched (Finished).
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show(string placementId, ShowOptions options = null)
        {
            if (isInitialized) Debug.Log("Advertisement: shown " + placementId);
            options?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, InvalidData }

    public static class Analytics
    {
        public static List<string> sentEvents = new List<string>(); // stand-in: every event sent
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            sentEvents.Add(customEventName);
            Debug.Log("Analytics: " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}

public class iTween
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, spring, easeOutElastic }

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        foreach (ScaleTween old in target.GetComponents<ScaleTween>()) { old.stopped = true; UnityEngine.Object.Destroy(old); }
        Vector3 from = target.transform.localScale;
        float F(string key, float dflt) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : dflt;
        // With no easetype this stub eases linearly, while iTween defaults to easeOutExpo; of the
        // listed eases only easeOutElastic gets a curve here, and all others run linear.
        EaseType ease = EaseType.linear;
        if (args["easetype"] is EaseType e) ease = e;
        else if (args["easetype"] is string s) Enum.TryParse(s, out ease);
        ScaleTween t = target.AddComponent<ScaleTween>();
        t.from = from;
        t.to = new Vector3(F("x", from.x), F("y", from.y), F("z", from.z));
        t.duration = F("time", 1);
        t.ease = ease;
        t.ignoreTimeScale = args["ignoretimescale"] is bool b && b;
    }

    // 2^(-10t) * sin((10t - 0.75) * 2pi/3) + 1: overshoots, then settles on 1 with a decaying wobble.
    static float Ease(EaseType ease, float t) =>
        ease == EaseType.easeOutElastic && t > 0 && t < 1
            ? (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1) : t;

    internal class ScaleTween : MonoBehaviour
    {
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal EaseType ease;
        internal bool ignoreTimeScale, stopped;

        void Update()
        {
            if (stopped) return;
            elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration > 0 ? elapsed / duration : 1;
            if (t >= 1)
            {
                transform.localScale = to;
                stopped = true;
                UnityEngine.Object.Destroy(this);
                return;
            }
            transform.localScale = Vector3.LerpUnclamped(from, to, Ease(ease, t));
        }
    }
}
