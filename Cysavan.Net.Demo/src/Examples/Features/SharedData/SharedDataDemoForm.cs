/*
 * Builds a demo in which the same DataObject instances appear in two grids. In grid1 they are flat
 * rows under a single header. In grid2 they are children of two root rows, with different editors
 * and formats attached to the same column ids. Columns are looked up by their Id strings, so those
 * ids must match the designer's column Ids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cysavan.Net.Demo.Internal;
using Cysavan.Net.Ui;
using Format = Cysavan.Net.Formats;
using Editor = Cysavan.Net.Editors;
using Drawing = System.Drawing;

namespace Cysavan.Net.Demo.Examples.Features.SharedData
{
    [Example("Shared data", "Features", "//content/SharedData")]
    public partial class SharedDataDemoForm : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SharedDataDemoForm()
        {
            // Must run first, because the headers and columns looked up by id below are created
            // here.
            InitializeComponent();

            grid1.EditInPlace.NavigationEnabled = true;
            // grid1 has only one header, so Headers[0] holds all its data columns; the indexer
            // takes the column Id ("IntValue3"), not the caption ("Bullets").
            grid1.Headers[0]["IntValue3"].Editor = new BulletComboEditor();
            grid1.Headers[0]["IntValue3"].Format = new BulletFormat();
            grid1.Headers[0]["BoolValue"].Editor = new Editor.CheckBoxEditor();
            grid1.Headers[0]["IntValue4"].Editor = new Editor.UpDownNumericEditor();

            grid2.EditInPlace.NavigationEnabled = true;
            // Headers[1] is the second header added in the designer, which carries the data
            // columns; Headers[0] holds only the hidden Name column shown by root rows. The track
            // bar is limited to 0 through 99.
            grid2.Headers[1]["IntValue1"].Editor = new Editor.TrackBarEditor(0, 99);
            grid2.Headers[1]["IntValue2"].Format = new Format.HexFormat(true, true);
            grid2.Headers[1]["IntValue3"].Editor = new BulletEditor();
            grid2.Headers[1]["BoolValue"].Editor = new IconBoolEditor();
            grid2.Headers[1]["IntValue4"].Editor = new Editor.UpDownNumericEditor();

            // Eight objects are created, with ids "Id0" through "Id7".
            Random rnd = new Random();
            List<DataObject> dataObjects = new List<DataObject>();
            for (int i = 0; i < 8; ++i)
                dataObjects.Add(new DataObject(string.Format("Id{0}", i), rnd));
            foreach (DataObject o in dataObjects)
                grid1.Rows.Add(o);

            // Root rows carry only a caption; the data objects are attached beneath them below.
            Row rootRow0 = grid2.Rows.Add(new RootDataObject("Node 0: To expand the node double click on the row."));
            Row rootRow1 = grid2.Rows.Add(new RootDataObject("Node 1: To expand the node double click on the row."));

            // Objects 0 to 3 go under Node 0 and the rest under Node 1; the second bound uses
            // Count, so any extra objects would also land under Node 1.
            for (int i = 0; i < 4; ++i)
                rootRow0.Add(dataObjects[i]);
            for (int i = 4; i < dataObjects.Count; ++i)
                rootRow1.Add(dataObjects[i]);
            // Expands both roots so the children are visible without double-clicking.
            grid2.Rows.ExpandAll();
        }
    }
}
