/*
 * Creates a web that pulls the player toward itself while they touch it. Only one web at a time
 * can pull, tracked in a static field. Pulling ends after a set time, when the player gets too far
 * away, or when another web takes over. On enable it grows in with an elastic ease, and after its
 * lifetime it shrinks away.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MGSpiderWeb : MonoBehaviour
{
    public GameObject objLink;

    public MGPullPlayer puller;

    public float breakDistance = 4.0f;

    public float stickDuration = 3.0f;

    public float pullForce = 30.0f;

    public float lifeTime = 4.6f;

    public float[] stopTime = new float[2] { 0.3f, 0.5f };

    public static MGSpiderWeb pullingWeb;

    /// <summary>
    /// Holds the time left on an active pull. A value of -1 means idle. A value between -1 and 0
    /// means time ran out, and the next Update stops the pull.
    /// </summary>
    private float curDur = -1f;

    private void Update()
    {
        if (curDur > 0.0f)
        {
            curDur -= Time.deltaTime;
        }
        else if (curDur > -1.0f)
        {
            StopPulling();
        }

        // Checked only while pulling, and only if the break distance is positive.
        if (curDur > -1.0f && breakDistance > 0.0f)
        {
            float distance = (PlayerController.Instance.transform.position - transform.position).magnitude;
            if (distance > breakDistance)
            {
                StopPulling();
            }
        }
    }

    public void StartPulling()
    {
        // Takes over from any other web that is pulling, so two pullers are never active together.
        if (pullingWeb != null && pullingWeb != this)
        {
            pullingWeb.StopPulling();
        }
        pullingWeb = this;
        curDur = stickDuration;
        puller.enabled = true;
        if (objLink != null)
        {
            objLink.SetActive(true);
        }
    }

    public void StopPulling()
    {
        if (pullingWeb == this)
        {
            pullingWeb = null;
        }
        curDur = -1f;
        puller.enabled = false;
        if (objLink != null)
        {
            objLink.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Starts only when this web is idle, no web is pulling, the game is in play, and the
        // collider is the player's.
        if (curDur <= -1.0f && pullingWeb == null && GameManager.state == GameManager.State.Playing && collision.gameObject == PlayerController.Instance.gameObject)
        {
            StartPulling();
        }
    }

    private void OnEnable()
    {
        if (puller == null)
        {
            // A puller component is added if none was assigned. It is set up with the pull force
            // and kept off until a pull starts.
            puller = gameObject.GetOrAddComponent<MGPullPlayer>(false);
        }
        puller.speed = pullForce;
        puller.enabled = false;
        // Starts at one-tenth scale and grows to full size over 0.5 s.
        transform.localScale = Vector3.one * 0.1f;
        transform.DOScale(1f, 0.5f).SetEase(Ease.InElastic);
        StartCoroutine(DelayHide());
    }

    private IEnumerator DelayHide()
    {
        yield return new WaitForSeconds(lifeTime);
        transform.DOScale(0.001f, 0.3f);
    }

    private void OnDisable()
    {
        // Releases the static slot so that other webs can pull again.
        if (pullingWeb == this)
        {
            pullingWeb = null;
        }
    }
}
