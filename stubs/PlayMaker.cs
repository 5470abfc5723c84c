// Stand-in for the PlayMaker FSM plug-in (HutongGames.PlayMaker and PlayMakerFSM): states holding
// actions, transitions by event name, a start state, FINISHED once every action of the active
// state has finished. Not a rebuild of the plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
    }

    public class RequiredFieldAttribute : Attribute { }

    public class FsmEvent
    {
        public string Name;
        public FsmEvent() { }
        public FsmEvent(string name) { Name = name; }
    }

    public class FsmString { public string Value; }

    public class FsmBool { public bool Value; }

    public class FsmGameObject { public GameObject Value; }

    /// <summary>The FSM's owner, or the given GameObject when one is set.</summary>
    public class FsmOwnerDefault { public GameObject GameObject; }

    public class FsmStateAction
    {
        internal bool finished;
        public Fsm Fsm { get; internal set; }
        public void Finish() { finished = true; }
        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void OnUpdate() { }
    }

    [Serializable]
    public class FsmState
    {
        public string Name;
        public List<FsmStateAction> Actions = new List<FsmStateAction>();
        public Dictionary<string, string> Transitions = new Dictionary<string, string>();
    }

    [Serializable]
    public class Fsm
    {
        public List<FsmState> States = new List<FsmState>();
        PlayMakerFSM owner;
        FsmState active;

        public string ActiveStateName { get { return active == null ? null : active.Name; } }

        /// <summary>(host) Adds a state; the first one added is the start state.</summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState state = new FsmState { Name = name };
            state.Actions.AddRange(actions);
            States.Add(state);
            return state;
        }

        /// <summary>(host) On eventName in state from, the FSM moves to state to.</summary>
        public void AddTransition(string from, string eventName, string to)
        {
            States.Find(s => s.Name == from).Transitions[eventName] = to;
        }

        /// <summary>Null or an event the active state has no transition for: nothing.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
                Event(fsmEvent.Name);
        }

        internal void Event(string eventName)
        {
            if (active != null && eventName != null && active.Transitions.TryGetValue(eventName, out string to))
                Enter(to);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            return ownerDefault != null && ownerDefault.GameObject != null ? ownerDefault.GameObject : owner.gameObject;
        }

        internal void Start(PlayMakerFSM fsmOwner)
        {
            owner = fsmOwner;
            foreach (FsmState state in States)
                foreach (FsmStateAction action in state.Actions)
                    action.Fsm = this;
            if (States.Count > 0)
                Enter(States[0].Name);
        }

        void Enter(string stateName)
        {
            if (active != null)
                foreach (FsmStateAction action in active.Actions)
                    action.OnExit();
            FsmState state = active = States.Find(s => s.Name == stateName);
            foreach (FsmStateAction action in state.Actions)
                action.finished = false;
            foreach (FsmStateAction action in state.Actions)
            {
                if (active != state)
                    return;
                action.OnEnter();
            }
            Finished(state);
        }

        internal void Update()
        {
            FsmState state = active;
            if (state == null || state.Actions.TrueForAll(a => a.finished))
                return;
            foreach (FsmStateAction action in state.Actions)
            {
                if (active != state)
                    return;
                if (!action.finished)
                    action.OnUpdate();
            }
            Finished(state);
        }

        /// <summary>The state still active with every action finished sends FINISHED to its FSM.</summary>
        void Finished(FsmState state)
        {
            if (active == state && state.Actions.TrueForAll(a => a.finished))
                Event("FINISHED");
        }
    }
}

public class PlayMakerFSM : MonoBehaviour
{
    public string FsmName = "FSM";
    public HutongGames.PlayMaker.Fsm Fsm = new HutongGames.PlayMaker.Fsm();

    public string ActiveStateName { get { return Fsm.ActiveStateName; } }

    public void SendEvent(string eventName) { Fsm.Event(eventName); }

    void Start() { Fsm.Start(this); }

    void Update() { Fsm.Update(); }
}
