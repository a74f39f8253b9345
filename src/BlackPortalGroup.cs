/*
 * Gathers the child portals when the object wakes, starts them together and shows a blocking
 * effect. DiePortal removes each portal passed to it from the shared list. When the list is empty
 * it plays the disappear clip and turns off the block collider. StartPortal should follow Awake,
 * since Awake fills the list and finds the effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackPortalGroup : MonoBehaviour
{
    private const string AppearAniName = "EF_BlockRoot Appear";
    private const string LoopAniName = "EF_BlockRoot";
    private const string DisAppearAniName = "EF_BlockRoot Disappear";

    private Transform myTransform;

    private List<BlackPortal> portalList = new List<BlackPortal>();
    public List<BlackPortal> PortalList { get { return portalList; } }
    
    private Animation blockAni;
    private GameObject blockGO;
    private Collider blockCollider;

    public PlayerLifeObject m_PlayerLifeObject { get; private set; }

    void Awake()
    {
        myTransform = transform;

        BlackPortal[] tempPortals = GetComponentsInChildren<BlackPortal>();
        for (int iter = 0; iter < tempPortals.Length; ++iter)
        {
            portalList.Add(tempPortals[iter]);
        }

        m_PlayerLifeObject = GetComponentInChildren<PlayerLifeObject>() as PlayerLifeObject;

        // The block effect is optional. If the child is absent, blockGO stays null and both
        // animation helpers do nothing. If it is present, it stays hidden until StartPortal.
        Transform tempTrans = myTransform.FindChild("EF_Block Result");
        if (tempTrans != null)
        {
            blockGO = tempTrans.gameObject;
            blockAni = blockGO.GetComponentInChildren<Animation>();
            blockCollider = blockGO.GetComponentInChildren<Collider>();
            blockGO.SetActive(false);
        }
    }
   
    private void aniAppear()
    {
        if (blockGO != null)
        {
            blockGO.SetActive(true);
            blockAni.Play(AppearAniName);
            // The queued loop clip begins only once the appear clip has finished, so the block
            // keeps looping until aniDisAppear stops it.
            blockAni.PlayQueued(LoopAniName);
        }
    }

    private void aniDisAppear()
    {
        if (blockGO != null)
        {
            blockAni.Stop();
            blockAni.Play(DisAppearAniName);
            // The collider goes off when the disappear clip starts, not when it ends, and blockGO
            // stays active.
            blockCollider.enabled = false;
        }
    }

    public void StartPortal()
    {
        for (int iter = 0; iter < portalList.Count; ++iter)
        {
            portalList[iter].StartPortal();
        }
        
        aniAppear();
    }

    public void DiePortal(BlackPortal portal)
    {
        if (portalList.Contains(portal))
        {
            portalList.Remove(portal);
        }

        // This also runs when the list was already empty. A group with no portals plays the
        // disappear clip on the first call, and later calls replay it.
        if (portalList.Count == 0)
        {
            aniDisAppear();
        }
    }
}
