/*
 * Builds an OnGetData handler as an anonymous delegate and calls it directly, printing the
 * checkbox label and product count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Taojinbi;

namespace example
{
    class Program
    {
        static void Main()
        {
            OnGetData handler = delegate(CheckBox b, List<product> pro)
            {
                Console.WriteLine(b.Text + ": " + pro.Count + " products");
            };
            CheckBox box = new CheckBox();
            box.Text = "category 1";
            // With two products this prints "category 1: 2 products".
            handler(box, new List<product> { new product(), new product() });
        }
    }
}
