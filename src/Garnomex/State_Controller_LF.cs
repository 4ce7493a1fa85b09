using UnityEngine;

namespace Garnomex
{
public class State_Controller_LF: State_Controller
{
  void FixedUpdate()  
  {
      if(State_Machine == null)
        return;    
      
      // The physics-step event is processed before the FixedUpdate slot is fetched, so a handler
      // set during processing runs now.
      SM_PROCESS_EVENT(SM_STATE_EVENT.STATE_FIXEDUPDATE);
      StateMachine.Caller fn = State_Machine.sm_events[(int)SM_STATE_EVENT.STATE_FIXEDUPDATE];
      if(fn!=null)
      {
          State_Machine.sc = this;
          fn();
      }
  }
  
  void LateUpdate()
  {
      if(State_Machine == null)
        return;    
      
      SM_PROCESS_EVENT(SM_STATE_EVENT.STATE_LATEUPDATE);
      // This controller answers both ticks and resets sc before each, because both handlers share
      // one field.
      StateMachine.Caller fn = State_Machine.sm_events[(int)SM_STATE_EVENT.STATE_LATEUPDATE];
      if(fn!=null)
      {
          State_Machine.sc = this;
          fn();
      }
  }

}
}
