// The names 004 gives to types that stand in other parts under their own names.
global using Vector2 = ns1.Point2;
global using EventBus = Core.ServiceLocator;
global using InteractionController = LightingControls.MouseNavigator;
global using DefaultInputBindings = LightingControls.ControlInputState;
global using ViewConfig = LightingControls.MouseNavigationBindings;
global using IMessageService = ns1.IMessageBoxService;
global using GInterface21 = ns1.IMessageBoxService;
