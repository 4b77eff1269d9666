// The types 002 uses from other parts.
global using Vector2D = ns1.Point2;
global using RepaintTimer = ns1.RepaintTimer;
global using CursorResources = App.Diagram.CursorResources;
global using IMainWindow = ns1.IMainWindow;
