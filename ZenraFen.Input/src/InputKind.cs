/*
 * Kinds of input device; ControllerCatalog tags every device it reports as Controller.
 */
namespace ZenraFen.Input;

public enum InputKind { Keyboard, Mouse, Controller }
