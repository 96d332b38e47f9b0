/*
 * Keeps one shared instance, created on first GetInstance call, holding a list of entity
 * controllers; each Update advances every controller once and drops those that report themselves
 * dead.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace VELRALIX.CherryPokePrison.Controllers
{
  public class CKernel : IKernel
  {
    private bool m_bPaused;
    private static CKernel m_pCKernel;
    private List<IEntityController> m_pCControllerList = new List<IEntityController>();

    public List<IEntityController> ControllerList
    {
      get
      {
        return this.m_pCControllerList;
      }
      set
      {
        this.m_pCControllerList = value;
      }
    }

    public bool Paused
    {
      get
      {
        return false;
      }
      set
      {
        this.m_bPaused = value;
      }
    }

    private CKernel()
    {
      this.m_bPaused = false;
    }

    public static CKernel GetInstance()
    {
      if (CKernel.m_pCKernel == null)
        CKernel.m_pCKernel = new CKernel();
      return CKernel.m_pCKernel;
    }

    public void Update(GameTime pGameTime)
    {
      // Walking backwards lets RemoveAt drop the current entry without shifting controllers still
      // to visit; a dying controller still gets this final update.
      for (int index = this.ControllerList.Count - 1; index >= 0; --index)
      {
        this.ControllerList[index].Update(pGameTime);
        if (this.ControllerList[index].IsControllerDead)
          this.ControllerList.RemoveAt(index);
      }
    }
  }
}
