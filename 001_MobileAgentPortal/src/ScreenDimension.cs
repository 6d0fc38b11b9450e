/*
 * Holds a screen height and width as two public integer fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;


namespace MobileAgentPortal
{
    public class ScreenDimension
    {
        public int Height;
        public int Width;
    }
}
