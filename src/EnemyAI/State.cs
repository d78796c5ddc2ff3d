using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// One state of the NPC state machine: the actions it runs every frame and the transitions it
    /// checks after them. The asset is shared, so all per-NPC data stays on the controller.
    /// </summary>
    public class State : ScriptableObject
    {
        public Action[] actions = new Action[0];
        public Transition[] transitions = new Transition[0];
        public Color sceneGizmoColor;

        public void OnEnableActions (StateController controller)
        {
            foreach (Action action in actions)
            {
                action.OnEnableAction (controller);
            }
            foreach (Transition transition in transitions)
            {
                transition.decision.OnEnableDecision (controller);
            }
        }

        public void DoActions (StateController controller)
        {
            foreach (Action action in actions)
            {
                action.Act (controller);
            }
        }

        /// <summary>
        /// The first transition that leads out of this state wins, and the new state's enable
        /// actions run at once.
        /// </summary>
        public void CheckTransitions (StateController controller)
        {
            foreach (Transition transition in transitions)
            {
                bool decision = transition.decision.Decide (controller);
                controller.TransitionToState (decision ? transition.trueState : transition.falseState, transition.decision);
                if (controller.currentState != this)
                {
                    controller.currentState.OnEnableActions (controller);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A decision and the states it leads to when true and when false.
    /// </summary>
    [System.Serializable]
    public class Transition
    {
        public Decision decision;
        public State trueState;
        public State falseState;
    }
}
