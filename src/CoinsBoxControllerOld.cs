using UnityEngine;

/// <summary>
/// The older coins box of the game-over menu; it shows the saved coins the same way.
/// </summary>
public class CoinsBoxControllerOld : CoinsBoxController {
}
