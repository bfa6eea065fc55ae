/*
 * Turns a block of text, one menu entry per line, into a tree of menu item data. Each line is
 * split on commas. The first field gives the label, and its leading tabs set the nesting depth.
 * Later fields set flags, a keyboard shortcut or an icon loaded from Resources. Each item is
 * attached to the nearest earlier item one level shallower, so lines must come in depth-first
 * order, and only level-zero items are returned directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuStripParser
{
    public static List<Brabefen.UI.MenuStripUI.MenuStripItemData> ParseMenuItemsFromCsvLines(string text)
    {
        List<Brabefen.UI.MenuStripUI.MenuStripItemData> rootItems = (new List<Brabefen.UI.MenuStripUI.MenuStripItemData>());
        List<Brabefen.UI.MenuStripUI.MenuStripItemData> allItems = (new List<Brabefen.UI.MenuStripUI.MenuStripItemData>());
        // Carriage returns are removed because option fields are never trimmed, so a trailing "\r"
        // would stop the last field from matching, for example "bold\r".
        text = text.Replace(("\r"), (""));
        string[] data = text.Split(new[]
        {
            ("\n")
        }, System.StringSplitOptions.None);
        foreach (string line in data)
        {
            // Every comma starts a new field, so a label cannot itself contain a comma.
            string[] fields = line.Split((','), System.StringSplitOptions.None);
            Brabefen.UI.MenuStripUI.MenuStripItemData item = (new Brabefen.UI.MenuStripUI.MenuStripItemData());
            item.name = (fields[(0)].Trim());
            // The depth is counted on the untrimmed field, so "\t\tSave" gives level 2 and the
            // name "Save".
            item.level = (CountLeadingTabs(fields[(0)]));
            // Blank or tab-only lines are skipped before being stored, so they never become
            // parents.
            if (item.name.Trim() == ("")) continue;
            if (fields.Length >= (2))
                for (int j = (1); j < fields.Length; j++)
                {
                    // Matching ignores case but not spaces, so " bold" falls to the default branch
                    // and is loaded as an icon path.
                    string o = fields[j].ToLower();
                    switch (o)
                    {
                        case ("split"):
                            item.isSplit = (true);
                            break;
                        case ("bold"):
                            item.isBold = (true);
                            break;
                        case ("disable"):
                            item.isDisable = (true);
                            break;
                        default:
                            {
                                // Any field containing '+' is read as a shortcut, and its first
                                // segment picks the modifier. "Ctrl+Shift+S" gives Ctrl_Shift with
                                // letter "S", while "Ctrl+S" gives Ctrl with letter "S". An
                                // unrecognised first segment such as "Cmd+S" sets nothing.
                                if (fields[j].IndexOf(('+')) > (-1))
                                {
                                    string[] keys = fields[j].Split(('+'), System.StringSplitOptions.None);
                                    switch (keys[(0)].ToLower())
                                    {
                                        case ("alt"):
                                            item.shortcutKey = Brabefen.UI.MenuStripUI.MenuStripItemData.ShortcutModifier.Alt;
                                            item.shortcutLetter = keys[(1)];
                                            break;
                                        case ("shift"):
                                            item.shortcutKey = Brabefen.UI.MenuStripUI.MenuStripItemData.ShortcutModifier.Shift;
                                            item.shortcutLetter = keys[(1)];
                                            break;
                                        case ("ctrl"):
                                            if (keys[(1)].ToLower() == ("alt"))
                                            {
                                                item.shortcutKey = Brabefen.UI.MenuStripUI.MenuStripItemData.ShortcutModifier.Ctrl_Alt;
                                                item.shortcutLetter = keys[(2)];
                                            }
                                            else if (keys[(1)].ToLower() == ("shift"))
                                            {
                                                item.shortcutKey = Brabefen.UI.MenuStripUI.MenuStripItemData.ShortcutModifier.Ctrl_Shift;
                                                item.shortcutLetter = keys[(2)];
                                            }
                                            else
                                            {
                                                item.shortcutKey = Brabefen.UI.MenuStripUI.MenuStripItemData.ShortcutModifier.Ctrl;
                                                item.shortcutLetter = keys[(1)];
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    // Any other field is treated as a path to a Sprite under a
                                    // Resources folder.
                                    item.icon = Resources.Load<Sprite>(fields[j]);
                                }
                                break;
                            }
                    }

                }
            if (item.level == (0))
                rootItems.Add(item);
            else
            {
                Brabefen.UI.MenuStripUI.MenuStripItemData parent = null;
                // Searches backwards for the nearest earlier item exactly one level shallower.
                // With File(0), New(1), Recent(1), Doc(2), Doc attaches to Recent. If a line skips
                // a level, for example 0 then 2, no parent is found and the item is left out of
                // the tree.
                for (int j = allItems.Count - (1); j >= (0); j -= (1))
                {
                    if (allItems[j].level == (item.level - (1)))
                    {
                        parent = allItems[j];
                        break;
                    }
                }
                if (parent != null)
                    parent.childItems.Add(item);
            }
            // Every non-blank item is recorded here, orphans included, so later lines can find it
            // as a parent.
            allItems.Add(item);
        }
        return rootItems;
    }
    /// <summary>
    /// Counts only tab characters at the very start, stopping at the first other character, so
    /// leading spaces give level 0.
    /// </summary>
    private static int CountLeadingTabs(string text)
    {
        int count = (0);
        for (int i = (0); i < text.Length; i++)
            if (text.Substring(i, (1)) == ("\t"))
                count++;
            else
                break;
        return count;
    }
}
