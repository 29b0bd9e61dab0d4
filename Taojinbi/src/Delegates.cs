using System.Collections.Generic;


namespace Taojinbi
{
    public delegate void OnBeforeGetData(System.Windows.Forms.CheckBox b);
    /// <summary>
    /// Unlike OnBeforeGetData, this delegate passes a product list along with the same CheckBox.
    /// </summary>
    public delegate void OnGetData(System.Windows.Forms.CheckBox b, List<product> pro);
    public delegate void showInfo(string txt);
    public delegate void OnChecking(string txt);
    public delegate void OnFinished();

    public delegate void OnGetTmallProducts();

    public delegate void OnFinded();

    /// <summary>
    /// Handlers receive the category only as its string identifier, not as a category object.
    /// </summary>
    public delegate void OnUnchecked(string categoryId);

    public delegate void OnGetCategories(List<category> c);
    /// <summary>
    /// Takes a product list, like OnGetData, but without a CheckBox.
    /// </summary>
    public delegate void updateFilterProducts(List<product> products);
}
