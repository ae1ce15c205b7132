/*
 * Keeps Target hidden for DelayTime seconds after Awake, then cycles it: on for DurationTime, off
 * for DeactiveTime, over and over.
 */
using UnityEngine;

public class LzDelayActive : MonoBehaviour
{
    public float DelayTime = 0;//延时的时间
    public float DurationTime = 0;//播放特效的间隔时间
    public float DeactiveTime = 0;//停下激活暂停的时间
    private int repeatTimes = 0;//重复激活暂停时间的次数
    public GameObject Target;
    private float curTime = 0;

    void Awake()
    {
        Target.SetActive(false);
    }
    void Start()
    {

    }

    void Update()
    {
        curTime += Time.deltaTime;
        if (curTime >= DelayTime)
        {
            Target.SetActive(true);
        }
        // Example: DelayTime 1, DurationTime 2 and DeactiveTime 3 turn it on at 1, off at 3, on at
        // 6, off at 8 and on at 11.
        if (curTime >= ((DurationTime + DeactiveTime) * (repeatTimes) + DurationTime + DelayTime))
        {
            Target.SetActive(false);
        }
        if (curTime >= ((DurationTime + DeactiveTime) * (repeatTimes + 1) + DelayTime))
        {
            Target.SetActive(true);
            repeatTimes++;
        }
    }
}
