using System;
using System.Windows.Forms;
using System.Collections;

internal sealed partial class LinkComparer : IComparer {
    private LinkComparer.LinkSortMode sortMode;
    private int column;
    private bool ascending = true;

    public LinkComparer() { }
    public LinkComparer( int i ) {
        this.column = i;
    }
    public LinkComparer( int column, LinkComparer.LinkSortMode sortType ) {
        this.column = column;
        this.sortMode = sortType;
    }
    public LinkComparer( int column, LinkComparer.LinkSortMode sortType, bool sortAscending ) {
        this.column = column;
        this.sortMode = sortType;
        this.ascending = sortAscending;
    }

    public int Compare( object x, object y ) {
        string s1 = (( ListViewItem )x).SubItems[this.column].Text;
        string s2 = (( ListViewItem )y).SubItems[this.column].Text;

        int retVal;

        try {
            switch( this.sortMode ) {
                case LinkComparer.LinkSortMode.Comparison: retVal = String.Compare( s1, s2 ); break;
                case LinkComparer.LinkSortMode.TryInt: retVal = Int32.Parse( s1 ).CompareTo( Int32.Parse( s2 ) ); break;
                case LinkComparer.LinkSortMode.TryDateTime: retVal = DateTime.Parse( s1 ).CompareTo( DateTime.Parse( s2 ) ); break;
                default: retVal = String.Compare( s1, s2 ); break;
            }
        } catch {
            retVal = String.Compare( s1, s2 );
        }

        if( !this.ascending )
            return -retVal;

        return retVal;
    }
}
