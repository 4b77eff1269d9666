// The names 003 gives to types that stand in other parts under their own names.
global using ServiceLocator = Core.ServiceLocator;
global using DataWriter = Core.DataWriter;
global using DataReader = Core.DataReader;
global using Scope = Core.SerializationScope;
global using Flag = Core.ReadFlags;
global using ICommandFactory = Core.IDescribedCommand;
global using ICommand2 = Core.ICommand;
global using ICommandBus = Core.IMessageBus;
global using DiagramSettings = App.Diagram.LayoutDefaults;
global using CommandPhase = App.Diagram.Phase;
global using NodeNameCommand = App.Diagram.GraphObjectReference;
global using GroupCommand2 = App.Diagram.ItemSelector;
global using SelectionScope = App.Diagram.ReferenceMatcher;
global using Context = System.Object;
global using NodeAction = TerrainNodes.CommandKind;
