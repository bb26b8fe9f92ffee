/// <summary>
/// Buttons: the main menu's about button calls PanelMainMenu.SetStatus(false) and SetStatus(true);
/// the back key (MainCamera) closes it and shows the main menu; inside sit the ButtonCredits.
/// </summary>
public class PanelAbout : SlidePanel {
}
