/*
 * Indexes ShopItemBalance entries by name; a duplicate name keeps the first entry, and GetItem
 * returns null for an unknown name rather than throwing, so callers must check the result.
 */
using System.Collections.Generic;

public class ShopBalance {
    public Dictionary<string, ShopItemBalance> items;

    public ShopBalance(ShopItemBalance[] itemsList) {
        items = new Dictionary<string, ShopItemBalance>();
        for (var i = 0; i < itemsList.Length; i++) {
            AddItem(itemsList[i]);
        }
    }

    public void AddItem(ShopItemBalance item) {
        if (!this.items.ContainsKey(item.name))
            this.items.Add(item.name, item);
    }

    public ShopItemBalance GetItem(string name) {
        if (this.items.ContainsKey(name))  
            return this.items[name];
        return null;
    }
}
