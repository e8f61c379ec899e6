// Stand-in for PureMVC.Patterns.Mediator (PureMVC framework): the base class only; nothing registers mediators.
namespace PureMVC.Patterns
{
    public class Mediator
    {
        public virtual void OnRegister() { }
    }
}
