// The names 002 gives to types that stand in other parts under their own names.
global using Vector2D = ns1.Point2;
global using GClass19 = ns1.RepaintTimer;
global using Class29 = App.Diagram.CursorResources;
global using GClass42 = Core.ServiceLocator;
global using GInterface24 = ns1.IMainWindow;
