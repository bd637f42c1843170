/*
 * Keeps an ordered list of popups and shows at most one per DisplayDialog call: the earliest entry
 * whose NeedShow is true gets Show. IsNeedShow runs the same scan without showing anything.
 */
using System.Collections.Generic;

public class DialogLogic : BaseMonoSingleton<DialogLogic>
{
	List<IDiaplayDialog> mDialogs;
	public void Initialize(params IDiaplayDialog[] dialogs)
	{
		// Add uses this list, so Initialize must run before any Add; a second Initialize drops
		// earlier entries.
		mDialogs = new List<IDiaplayDialog>();
		foreach(IDiaplayDialog d in dialogs)
		{
            mDialogs.Add(d);
		}
	}

    public void Add(IDiaplayDialog priorityDialog)
    {
        mDialogs.Add(priorityDialog);
    }

    public void DisplayDialog()
	{
		if(mDialogs == null || mDialogs.Count <= 0)
		{
			return;
		}
		for(int i = 0;i < mDialogs.Count;i ++)
		{
			IDiaplayDialog itr = mDialogs[i];
			if(itr.NeedShow())
			{
				itr.Show();
				break;
			}
		}
	}
    public bool IsNeedShow()
    {
        if (mDialogs == null || mDialogs.Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < mDialogs.Count; i++)
        {
            IDiaplayDialog itr = mDialogs[i];
            if (itr.NeedShow())
            {  
                return true;
            }
        }
        return false;
    }
}
