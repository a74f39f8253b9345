/*
 * Fills a UIFilledSprite on this object from 0 to 1 over animationTime seconds while
 * AmountAddDoing is set, then clears the flag; Init rewinds it.
 */
using static Constants;
using ItemData;
using UnityEngine;

public class FilledAmount : MonoBehaviour
{
    public UIFilledSprite inchantTime;
    public bool AmountAddDoing = false;
    private float time;
    private float animationTime = 2;

    void Start()
    {
        inchantTime = this.gameObject.GetComponent<UIFilledSprite>();
        Init();
    }

    void Update()
    {
        if (AmountAddDoing == false)
            return;
        if (inchantTime.fillAmount < 1)
        {
            // Uses time before it advances: at 1 second with animationTime 2, fill is 0.5.
            inchantTime.fillAmount = time / animationTime;
            time += Time.deltaTime;
            if (time >= animationTime / 3 * 2)
            {
            }
        }
        else
        {
            inchantTime.fillAmount = 1;
            AmountAddDoing = false;
        }
    }

    public void Init()
    {
        inchantTime.fillAmount = 0;
        time = 0;
    }
}
