/*
 * Runs the lucky-spin wheel. Start lays out the reward items. Spin turns the background either by
 * a decaying speed in a coroutine or by torque on a Rigidbody2D. FinishRotation then snaps the
 * wheel to the nearest slice and passes that slice's coin reward to the callback given to Spin.
 * IsSpinning blocks a new spin until the snap finishes, and Update plays a tick each time the
 * nearest slice changes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaRoulleteSpiningWheel : MonoBehaviour {

    public Image     bg;
    public Rigidbody2D rotator;
    public BelviriaRouletteItem[] items;
    public int[]    coinRewards;

    public float force = 200;
    public float pieAngle;
    public float radius;
    public float decrementForce = 1;

    public int indexOffset = 2;
    public float curForce;
    public bool IsSpinning;
    public bool useRigidbodyRotator;

    private System.Action<int>  SpinCompleteCallback;
    [ContextMenu("Initialize")]
    void Start()
    {
        int count = items.Length;
        for (int i = 0 ; i < count ; i++)
        {
            items[i].InitPosition(bg.GetComponent<RectTransform>().anchoredPosition, radius, pieAngle, i);
            // coinRewards needs at least as many entries as items, and the same array is read
            // again when a spin ends.
            items[i].SetRewardAmount(coinRewards[i]);
        }
    }

    public void Spin(System.Action<int> callback)
    {
        if (IsSpinning)
        {
            return;
        }
        SpinCompleteCallback = callback;

        IsSpinning = true;
        if (!useRigidbodyRotator)
        {
            curForce = force;
            StartCoroutine(IERotate());
        }
        else
        {
            rotator.AddTorque(Random.Range(force, force * 5.3f));
            StartCoroutine(IECheckRotation());
        }


        if (BelviriaResource.instance != null)
        {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }

    float lastWheelIndex;
    void Update()
    {
        int wheelIndex = Mathf.RoundToInt(bg.transform.eulerAngles.z / pieAngle);
        if (lastWheelIndex != wheelIndex)
        {
            lastWheelIndex = wheelIndex;
            if (BelviriaResource.instance != null)
            {
                BelviriaResource.instance.PlaySE(BelviriaResource.instance.rouletteItemSfx);
            }
        }
    }

    IEnumerator IERotate()
    {
        while (curForce > 0)
        {
            Vector3 angle = bg.transform.eulerAngles;
            angle.z -= curForce * Time.deltaTime;
            // curForce is in degrees per second and drops by decrementForce each second. Force 200
            // with decrementForce 50 turns for 4 seconds and about 400 degrees clockwise.
            curForce -= decrementForce * Time.deltaTime; 
            bg.transform.eulerAngles = angle;
            yield return null;
        }

        FinishRotation();
    }

    IEnumerator IECheckRotation()
    {
        // The half-second wait gives the torque time to build speed before the stop test. After
        // it, any speed at or above -15 degrees per second is set to 0, which ends the loop.
        yield return new WaitForSeconds(0.5f);
        while (rotator.angularVelocity != 0)
        {
            if (rotator.angularVelocity >= -15f)
            {
                rotator.angularVelocity = 0;
            }
            yield return null;
        }
        FinishRotation();
    }

    void FinishRotation()
    {
        // Example with pieAngle 45 and 8 items: z 100 rounds to 2, and adding indexOffset 2 gives
        // 4, so the wheel eases to 90 degrees in one second and coinRewards[4] is paid. Likewise z
        // 350 rounds to 8, becomes 10 and wraps to 2.
        int wheelIndex = Mathf.RoundToInt(bg.transform.eulerAngles.z / pieAngle);
        wheelIndex += indexOffset;

        if (wheelIndex >= items.Length)
        {
            wheelIndex -= items.Length;
        }
        if (wheelIndex <= -1)
        {
            wheelIndex += items.Length;
        }

        float correctZOri = (wheelIndex - indexOffset) * pieAngle;
        bg.transform.DORotate(new Vector3(0, 0, correctZOri), 1).OnComplete(delegate ()
        {
            SpinningComplete(wheelIndex);
        });
    }

    void SpinningComplete(int wheelIndex)
    {
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Spinning Complete");
        }
        IsSpinning = false;

        // callback
        if (SpinCompleteCallback != null)
        {
            SpinCompleteCallback(coinRewards[wheelIndex]);
        }
    }
}
