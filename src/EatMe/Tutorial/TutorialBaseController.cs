using System;
using System.Collections;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe.Tutorial {
    // One step of the first-run tutorial; TutorialStateService activates it, starts it and waits for OnCompletedEvent.
    public abstract class TutorialBaseController : MonoBehaviour {
        public event Action OnCompletedEvent;

        public abstract TutorialState state { get; }

        public abstract bool isCompleted { get; }

        public virtual void OnInit() {
            gameObject.SetActive(false);
        }

        public abstract void OnStart();

        public abstract void OnUpdate();

        public abstract void OnEnd();

        public virtual void Skip() {
            StopAllCoroutines();
        }

        protected T InitUI<T>() where T : Component {
            return MonoSingleton<TutorialUI>.Instance.GetComponentInChildren<T>(true);
        }

        protected IEnumerator WaitForSecondToEnd(float sec) {
            yield return new WaitForSeconds(sec);
            OnEnd();
        }

        protected void OnCompleted() {
            if (OnCompletedEvent != null)
                OnCompletedEvent();
        }
    }
}
