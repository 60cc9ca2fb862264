/*
 * Declares App, a class that holds no state and has only an empty constructor.
 */
namespace Renvavex.Generic.Model
{
    public class App
    {
        public App()
        {

        }
       
    }
}
