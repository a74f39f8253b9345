/*
 * Drives a UILabel that counts from a start value to an end value over time, either as a plain
 * number or as DateTime ticks. StartCount stores the range and step, then restarts the timeCount
 * coroutine. The coroutine reads the clock through getCurrentTime, advances the value in whole
 * steps and hands each value to updateLabel for formatting. OnChangeTime fires after every label
 * write, and OnEndTime fires when the end is reached. StopCount halts the coroutine where it
 * stands.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class LabelCountHelper : MonoBehaviour
{
    public enum E_CountNumType
    {
        Normal,
        Time,
    }

    public enum E_CountType
    {
        Increase,
        Decrease,
    }

    public enum E_TextFormat
    {
        None,
        FrontCat,
        LastCat,
        Format,
    }

    public const string TextFormatYear = "YYYY.MM.dd";
    public const string TextFormatDay = "dd일hh시간mm분";
    public const string TextFormatHour = "hh:mm:ss";
    public const string TextFormatMin = "mm:ss";

    /// <summary>
    /// Only read in Normal mode: true uses Time.realtimeSinceStartup, which ignores Time.timeScale,
    /// and false uses Time.time.
    /// </summary>
    [HideInInspector] public bool IsRealTime = true;
    UILabel label;
    E_CountNumType countNumType = E_CountNumType.Normal;
    E_CountType countType = E_CountType.Increase;
    public E_TextFormat TextFormat = E_TextFormat.None;
    double startCount = 0;
    double endCount = 0;
    float updateTime = 0;

    /// <summary>
    /// FrontCat uses this as a prefix and LastCat as a suffix. Format uses it as a composite format
    /// whose {0} receives the formatted value; null or empty shows the value alone.
    /// </summary>
    [HideInInspector] public string StrFormat = null;
    /// <summary>
    /// In Format mode this is passed to ToString of the number or DateTime; null or empty falls
    /// back to the default ToString.
    /// </summary>
    [HideInInspector] public string StrStringFormat = null;

    public Action OnEndTime = null;
    public Action OnChangeTime = null;

    public string GetText { get { return label.text; } }

    /// <summary>
    /// Last value written to the label, truncated toward zero by the int cast.
    /// </summary>
    int count = 0;
    public int GetCount { get { return count; } }

    void Awake()
    {
        label = GetComponent<UILabel>();
    }

    /// <summary>
    /// The coroutine is started by name so that StopCoroutine with the same name can stop it.
    /// Stopping first makes a second call replace the running count rather than run two counts at
    /// once.
    /// </summary>
    public void StartCount(E_CountNumType countNumType, E_CountType countType, double startCount, double endCount, float updateTime = 1)
    {
        this.countNumType = countNumType;
        this.countType = countType;
        this.startCount = startCount;
        this.endCount = endCount;
        this.updateTime = updateTime;

        StopCoroutine("timeCount");
        StartCoroutine("timeCount");
    }

    /// <summary>
    /// Counts in DateTime ticks, and getCurrentTime then returns ticks too, so updateTime is
    /// compared against elapsed ticks, not seconds.
    /// </summary>
    public void StartCount(E_CountType countType, DateTime startCount, DateTime endCount, float updateTime = 1)
    {
        StartCount(E_CountNumType.Time, countType, startCount.Ticks, endCount.Ticks, updateTime);
    }

    public void StopCount()
    {
        StopCoroutine("timeCount");
    }

    public void StopCount(string labelText)
    {
        StopCount();
        label.text = labelText;
    }

    public void SetLabelAlpha(float alpha)
    {
        label.alpha = alpha;
    }

    IEnumerator timeCount()
    {
        // A positive step writes the label as it counts. Zero or a negative step only waits out
        // the span and never writes the label.
        if(updateTime > 0)
        {
            double startTime = getCurrentTime;
            double updateCount = startCount;
            double timeGap = 0;
            double countGap = 0;

            while (true)
            {
                timeGap = getCurrentTime - startTime;

                if (timeGap > updateTime)
                {
                    startTime = getCurrentTime;
                    // Elapsed time is rounded down to whole steps: updateTime 1 and timeGap 2.3
                    // give countGap 2. Because startTime was just reset to now, the leftover 0.3
                    // is not carried into the next step.
                    countGap = ((int)(timeGap / updateTime)) * updateTime;

                    if (countType == E_CountType.Increase)
                    {
                        updateCount += countGap;
                        // Reaching or passing the end breaks out, so the overshoot is never shown;
                        // after the loop the label gets endCount exactly.
                        if (updateCount >= endCount)
                            break;

                        updateLabel(updateCount);
                    }
                    else if (countType == E_CountType.Decrease)
                    {
                        updateCount -= countGap;
                        if (updateCount <= endCount)
                            break;

                        updateLabel(updateCount);
                    }
                }

                // Polls the clock once per frame.
                yield return null;
            }

            updateLabel(endCount);
        }
        else
        {
            // The wait is the distance between start and end in clock units, measured from now.
            double endTime = getCurrentTime;
            if (countType == E_CountType.Increase)
            {
                endTime += endCount - startCount;
            }
            else if (countType == E_CountType.Decrease)
            {
                endTime += startCount - endCount;
            }
            while (true)
            {
                if (getCurrentTime >= endTime)
                    break;
                // WaitForSeconds uses scaled time, so the end is checked about once per second and
                // OnEndTime can fire up to about that long after the end time.
                yield return new WaitForSeconds(1);
            }
        }

        // Reached from both branches, but not when StopCount ended the coroutine early.
        if(OnEndTime != null)
            OnEndTime();
    }

    void updateLabel(double updateCount)
    {
        count = (int)updateCount;
        switch (countNumType)
        {
            case E_CountNumType.Normal:
                {
                    switch (TextFormat)
                    {
                        case E_TextFormat.None:
                            label.text = updateCount.ToString();
                            break;
                        case E_TextFormat.FrontCat:
                            label.text = StrFormat + updateCount;
                            break;
                        case E_TextFormat.LastCat:
                            label.text = updateCount + StrFormat;
                            break;
                        case E_TextFormat.Format:
                            string countString = string.IsNullOrEmpty(StrStringFormat) ? updateCount.ToString() : updateCount.ToString(StrStringFormat);
                            label.text = string.IsNullOrEmpty(StrFormat) ? countString : string.Format(StrFormat, countString);
                            break;
                    }
                }
                break;

            case E_CountNumType.Time:
                {
                    // In Time mode the value is a tick count, rebuilt into a DateTime before it is
                    // formatted.
                    DateTime updateTime = new DateTime((long)updateCount);
                    switch (TextFormat)
                    {
                        case E_TextFormat.None:
                            label.text = updateTime.ToString();
                            break;
                        case E_TextFormat.FrontCat:
                            label.text = StrFormat + updateTime;
                            break;
                        case E_TextFormat.LastCat:
                            label.text = updateTime + StrFormat;
                            break;
                        case E_TextFormat.Format:
                            string countString = string.IsNullOrEmpty(StrStringFormat) ? updateTime.ToString() : updateTime.ToString(StrStringFormat);
                            label.text = string.IsNullOrEmpty(StrFormat) ? countString : string.Format(StrFormat, countString);
                            break;
                    }
                }
                break;
        }

        if (OnChangeTime != null)
            OnChangeTime();
    }

    /// <summary>
    /// Time mode returns UTC ticks plus NetworkManager.Instance.DelayTime; Normal mode returns
    /// seconds.
    /// </summary>
    double getCurrentTime
    {
        get 
        {
            if (countNumType == E_CountNumType.Time)
            {
                return DateTime.UtcNow.Ticks + NetworkManager.Instance.DelayTime;
            }
            else
            {
                return IsRealTime ? Time.realtimeSinceStartup : Time.time;
            }
        }
    }
}
