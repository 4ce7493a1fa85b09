/*
 * Tests how State_Controller and its F, L and LF variants call a StateMachine's six handler slots
 * during one Engine.Step. Each handler logs its state letter, slot and controller name, and each
 * test compares that log with the expected calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Garnomex;
using Xunit;

public class StateControllerTests : Scene
{
	readonly List<string> log = new List<string>();

	// handlers that log their state, slot and the controller that sm serves
	StateMachine.Caller[] Handlers(string state, StateMachine sm)
	{
		StateMachine.Caller[] handlers = new StateMachine.Caller[6];
		for (int i = 0; i < 6; i++)
		{
			// Copying i gives each lambda its own slot; capturing i directly would make every
			// handler log 6.
			int slot = i;
			// sm.sc is read when the handler runs, so the name logged is that of the controller
			// the machine serves at that moment.
			handlers[i] = () => log.Add(state + slot + sm.sc.name);
		}
		return handlers;
	}

	StateMachine Machine()
	{
		StateMachine sm = new StateMachine();
		sm.sm_events = Handlers("s", sm);
		return sm;
	}

	T Controller<T>(string name, StateMachine sm) where T : State_Controller, new()
	{
		T c = new GameObject(name).AddComponent<T>();
		c.State_Machine = sm;
		return c;
	}

	[Fact]
	public void EachControllerCallsTheHandlersOfItsTicksWithItselfAsSc()
	{
		Controller<State_Controller>("C", Machine());
		Controller<State_Controller_F>("F", Machine());
		Controller<State_Controller_L>("L", Machine());
		Controller<State_Controller_LF>("LF", Machine());
		Engine.Step(0.1f);

		// Sorting makes the check independent of the order the controllers are stepped in. The
		// expected list has slot 2 for every type, slot 4 for the F types and slot 5 for the L
		// types.
		log.Sort();
		Assert.Equal(new[] { "s2C", "s2F", "s2L", "s2LF", "s4F", "s4LF", "s5L", "s5LF" }, log);
	}

	[Fact]
	public void AChangeAskedInOneTickRunsExitEnterAndTheNewHandlerInTheNextTick()
	{
		StateMachine sm = new StateMachine();
		sm.sm_events = Handlers("a", sm);
		// Slot 4 logs without a controller name and queues the "b" handlers as the next state.
		sm.sm_events[4] = () => { log.Add("a4"); sm.next_events = Handlers("b", sm); };
		Controller<State_Controller_LF>("X", sm);
		Engine.Step(0.1f);

		// FixedUpdate asks, Update carries it out
		Assert.Equal(new[] { "a4", "a1X", "b0X", "b2X", "b5X" }, log);
	}

	[Fact]
	public void TypedScIsNullForAControllerOfAnotherType()
	{
		StateMachine<State_Controller_F> sm = new StateMachine<State_Controller_F>();
		StateMachine untyped = sm;
		// Assigning through the untyped view checks that the typed sc only returns a controller of
		// its own type.
		untyped.sc = new GameObject("L").AddComponent<State_Controller_L>();
		Assert.Null(sm.sc);
		State_Controller_F f = new GameObject("F").AddComponent<State_Controller_F>();
		untyped.sc = f;
		Assert.Same(f, sm.sc);
	}
}
