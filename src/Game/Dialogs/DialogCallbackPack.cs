/*
 * Keeps named one-shot callbacks: AddCallback chains actions under an id and ignores null ones.
 * Invoke removes the entry before running it, so each chain fires once, and callbacks added while
 * it runs wait for the next Invoke.
 */
using System;
using System.Collections.Generic;

namespace Game.Dialogs {
    public class DialogCallbackPack : Dictionary<string, Action>, IDialogCallback {
        public DialogCallbackPack() : base(10) {
        }

        public void AddCallback(string id, Action calback) {
            if (calback == null) {
                return;
            }
            if (ContainsKey(id)) {
                this[id] += calback;
            }
            else {
                Add(id, calback);
            }
        }

        public void Invoke(string id) {
            if (ContainsKey(id)) {
                var action = this[id];
                Remove(id);
                action?.Invoke();
            }
        }
    }
}
