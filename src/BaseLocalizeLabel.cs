/*
 * Keeps a static registry of every live label so OnLocalize can make each one refresh its text;
 * labels join in Awake and get their text once at once, then leave in OnDestroy.
 */
using UnityEngine;

public abstract class BaseLocalizeLabel : MonoBehaviour
{
    private static BetterList<BaseLocalizeLabel> list = new BetterList<BaseLocalizeLabel>();

    protected virtual void Awake()
    {
        list.Add(this);

        updateLocalize();
    }

    protected virtual void OnDestroy()
    {
        list.Remove(this);
    }

    private void updateLocalize() { onLocalize(); }

    public static void OnLocalize()
    {
        for (int i = 0; i < list.size; i++)
        {
            BaseLocalizeLabel label = list[i];
            if (label != null) label.updateLocalize();
        }
    }

    abstract protected void onLocalize();
}
