/*
 * Abstract base for entity controllers: subclasses supply Update, outside code can set and read a
 * dead flag, and ChangeState only swaps the held state controller reference without calling
 * anything on it.
 */
using Microsoft.Xna.Framework;
using VELRALIX.CherryPokePrison.Services;
using VELRALIX.CherryPokePrison.Models.Entities;

namespace VELRALIX.CherryPokePrison.Controllers
{
  public abstract class IEntityController
  {
    bool m_bIsControllerDead;

    public bool IsControllerDead
    {
      get { return m_bIsControllerDead; }
      set { m_bIsControllerDead = value; }
    }

    protected IStateController m_pIStateController;

    public IEntityController()
    {
    }

    public abstract void Update(GameTime pGameTime);

    protected virtual bool IsModelDead()
    {
      return (false);
    }

    public void ChangeState(IStateController pIStateController)
    {
      m_pIStateController = pIStateController;
    }
  }
}
