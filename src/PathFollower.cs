/*
 * Moves a GameObject along an array of points with DOTween, on a Catmull-Rom curve over _totalTime
 * seconds with the chosen ease, and raises OnPathFinished when the tween completes. The
 * one-argument overload moves whichever follower was last set or serialized.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace NorraVan
{
    public class PathFollower : MonoBehaviour
    {
        [SerializeField, Range(0.1f, 5f)] private float _totalTime = 0.5f;
        [SerializeField] private Ease _ease = Ease.Linear;
        [SerializeField] private GameObject _objectToFollow;
        
        public readonly UnityEvent OnPathFinished = new();
        
        public void FollowPath(GameObject follower, Vector3[] path)
        {
            _objectToFollow = follower;
            FollowPath(path);
        }

        public void FollowPath(Vector3[] path)
        {
            _objectToFollow.transform.DOPath(path, _totalTime, PathType.CatmullRom)
                .SetEase(_ease)
                .OnComplete(() => OnPathFinished.Invoke());
        }
    }
}
