/*
 * Holds one analytics event as a name plus a dictionary of property values, set through its
 * constructor.
 */
namespace EvbeNia.ExternalIntegration
{
    using UnityEngine;
    using System.Collections.Generic;

    internal struct MixPanelEvent
    {
        public string name;
        public Dictionary<string, System.Object> properties;

        public MixPanelEvent(string name, Dictionary<string, System.Object> properties)
        {
            this.name = name;
            this.properties = properties;
        }
    }
}
