/*
 * Keeps a set of marker instances and a deduplicated list of tracked items. Adding an item to
 * Tracked hands it to the first free marker, and removing it hides the marker showing it.
 * Subclasses call TriggerSourceUpdate to sync Tracked with their own list once FillObjects has
 * built the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorraVan.Game.Utils;
using UnityEngine;
using UnityEngine.Rendering;

namespace Code.UI.TrackedObjects {
    public abstract class AbstractTrackedUIObjectPool<T> : MonoBehaviour {
        public int MaxObjects = 10;
        public readonly ObservableList<T> Tracked = new();
        protected List<AbstractTrackedUIObject<T>> _pool = new();

        [SerializeField]
        private AbstractTrackedUIObject<T> _trackedObjectPrefab;

        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private Camera _cam;

        [SerializeField]
        private bool _populateOnStart;

        private bool _initialized;

        protected abstract List<T> GetList();

        public void FillObjects() {
            // The prefab itself joins the pool, so it can also be assigned and shown as a marker.
            if (!_pool.Contains(_trackedObjectPrefab)) {
                _pool.Add(_trackedObjectPrefab);
            }
            
            // Counts all children, not only markers, and uses <=, so with MaxObjects 10 and no
            // children, 11 instances are created.
            while (transform.childCount <= MaxObjects) {
                CreateTrackedObject();
            }

            _initialized = true;
        }

        public void Add(T track) {
            if (Tracked.Contains(track)) {
                return;
            }

            Tracked.Add(track);
        }

        public void Remove(T track) {
            if (!Tracked.Contains(track)) {
                return;
            }

            Tracked.Remove(track);
        }

        private void Start() {
            // The prefab gets the camera and canvas too, since it is part of the pool.
            _trackedObjectPrefab.Cam = _cam;
            _trackedObjectPrefab.Canvas = _canvas;

            Tracked.ItemAdded += AssignUIObject;
            Tracked.ItemRemoved += FreeUIObject;

            if (_populateOnStart) {
                FillObjects();
            }
        }

        protected void TriggerSourceUpdate() {
            if (!_initialized) {
                return;
            }

            var list = GetList();

            list.ForEach(l => Add(l));

            // Items no longer in the source are removed, which frees their markers through
            // ItemRemoved.
            Tracked.RemoveAll(t => !list.Contains(t));
        }

        private void CreateTrackedObject() {
            var uiObj = Instantiate(_trackedObjectPrefab, transform);
            uiObj.Cam = _cam;
            uiObj.Canvas = _canvas;
            _pool.Add(uiObj);
        }

        private void AssignUIObject(ObservableList<T> _, ListChangedEventArgs<T> args) {
            var track = args.item;
            var pooled = GetFirstNotAssigned();

            // With every marker busy, the item stays in Tracked without a marker and is not given
            // one later when a marker frees.
            if (pooled == null) {
                return;
            }

            pooled.SetTracked(track);
        }

        private void FreeUIObject(ObservableList<T> _, ListChangedEventArgs<T> args) {
            var track = args.item;
            var pooled = _pool.Find(i => i.IsAssigned && i.Tracked.Equals(track));

            if (pooled != null) {
                pooled.Hide();
            }
        }

        private AbstractTrackedUIObject<T> GetFirstNotAssigned() {
            return _pool.Find(i => !i.IsAssigned);
        }
    }
}
