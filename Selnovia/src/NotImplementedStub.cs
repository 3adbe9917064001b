/*
 * A slot module whose activate and cleanUp do nothing, marked only by its type string.
 */
namespace Selnovia
{
    public class NotImplementedStub : SlotModule
    {
        public NotImplementedStub()
        {
            // The base constructor runs first, so this overrides its default "SlotModule" type.
            _type = "NotYetImplemented";
        }
        public override void activate()
        {
            
        }
        public override void cleanUp()
        {          
        }
    }
}
