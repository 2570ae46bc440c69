/*
 * A common base for the game's Node Canvas action tasks that types the agent as AIAgent, so tasks
 * reach the unit through agent.Unit.
 */
using NodeCanvas.Framework;

namespace NorraVan.Game.AI.Tasks
{
    public abstract class GameActionTask : ActionTask<AIAgent>
    {
    }
}
