// Stand-in for MyXaml.Core, which no registry serves: only what src/DockingManager.cs uses.
using System;

namespace MyXaml.Core
{
    // The markup parser that creates a DockingManager and fills its [MyXamlAutoInitialize] field.
    public class Parser
    {
    }

    // Marks a field that the parser fills when it creates the object.
    [AttributeUsage(AttributeTargets.Field)]
    public class MyXamlAutoInitializeAttribute : Attribute
    {
    }
}
