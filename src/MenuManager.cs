using System.Collections.Generic;

/// <summary>
/// The stack of open menus, by name.
/// </summary>
public class MenuManager
{
    private readonly List<string> menus = new List<string>();

    private static MenuManager instance;

    public static MenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MenuManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// The top menu; null when no menu is open.
    /// </summary>
    public string CurrentMenu
    {
        get { return menus.Count == 0 ? null : menus[menus.Count - 1]; }
    }

    public void OpenMenu(string menuName)
    {
        menus.Remove(menuName);
        menus.Add(menuName);
    }

    public void CloseMenu(string menuName)
    {
        menus.Remove(menuName);
    }

    public void GoBack()
    {
        menus.RemoveAt(menus.Count - 1);
    }
}
