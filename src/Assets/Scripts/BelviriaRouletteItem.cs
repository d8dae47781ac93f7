/*
 * Places one reward slice around the wheel centre and shows its coin amount.
 */
using UnityEngine;

using UnityEngine.UI;

public class BelviriaRouletteItem : MonoBehaviour {

    public Image    rewardImg;
    public Text     rewardAmount;

    public int      coinReward;

    public void InitPosition(Vector2 centerPosition, float radius, float pieAngle, int index)
    {
        Vector2 pos = Vector2.zero;
        // Slices go clockwise from the right. With pieAngle 45 and index 2, ang is π/2, so the
        // item sits at radius straight below centre, and the rotation below comes to 90 + 90 = 180
        // degrees.
        float ang = pieAngle * index * Mathf.PI / 180;
        pos.x = centerPosition.x + Mathf.Cos(2 * Mathf.PI - ang) * radius;
        pos.y = centerPosition.y + Mathf.Sin(2 * Mathf.PI - ang) * radius;
        GetComponent<RectTransform>().anchoredPosition = pos;

        // rotate itself
        float rot = Mathf.Atan2(centerPosition.y - pos.y, centerPosition.x - pos.x) * 180 / Mathf.PI;
        rot += 90f;
        transform.eulerAngles = new Vector3(0, 0, rot);
    }

    public void SetRewardAmount(int amount)
    {
        coinReward = amount;
        // Amounts above 5 show plainly and others get a plus: 10 shows "10" and 3 shows "+3".
        if (coinReward > 5)
        {
            rewardAmount.text = coinReward.ToString();
        }
        else
        {
            rewardAmount.text = "+" + coinReward;
        }
    }
}
