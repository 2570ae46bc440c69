/*
 * Chains transform delegates so each listener receives the previous listener's output, in the
 * order they were added. With no listeners, the input comes back unchanged.
 */
using System.Collections.Generic;

namespace NorraVan.Game.Helpers.PipedEvents
{
    public class PipedEvent<T>
    {
        public delegate T Pipe(T input);
        private readonly List<Pipe> _pipes = new List<Pipe>();

        public void AddListener(Pipe pipe)
        {
            _pipes.Add(pipe);
        }

        public void RemoveListener(Pipe pipe)
        {
            // If the same delegate was added twice, only its first occurrence is removed.
            _pipes.Remove(pipe);
        }
        
        public T Invoke(T input)
        {
            if (_pipes.Count == 0)
            {
                return input;
            }
            
            // For example, pipes x+1 then x*2 turn an input of 3 into 8.
            _pipes.ForEach(p => input = p(input));
            return input;
        }
    }
}
