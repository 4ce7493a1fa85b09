using UnityEngine;

namespace Garnomex
{
public class State_Controller_L: State_Controller
{  
  void LateUpdate()
  {
      if(State_Machine == null)
        return;    
      
      // Processing first lets a handler installed for the LateUpdate slot run this frame.
      SM_PROCESS_EVENT(SM_STATE_EVENT.STATE_LATEUPDATE);
      fn = State_Machine.sm_events[(int)SM_STATE_EVENT.STATE_LATEUPDATE];
      if(fn!=null)
      {
          // The handler reads its controller from sc, so set it first.
          State_Machine.sc = this;
          fn();
      }
  }
  }
}
