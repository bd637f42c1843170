/*
 * Opens the section unlock popup; each construction overwrites the static section id that the view
 * reads.
 */
using UnityEngine;
using Pelvavik;

public class UnLockSectionContext : BaseContext
{
	
    public bool IsTempUnlock;
    public static int SectinID;
    public UnLockSectionContext(int sectionId, bool isTempUnlock = false) : base(UIType.UnLockSectionView)
    {
        UnLockSectionContext.SectinID = sectionId;
        IsTempUnlock = isTempUnlock;
    }

}
