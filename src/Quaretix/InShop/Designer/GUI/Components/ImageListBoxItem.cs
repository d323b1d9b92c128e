/*
 * Pairs the two SQLFile references shown in one ImageListBox row: ThumbnailFile in the left panel
 * and PictureFile in the right. Either may be null, which the list box draws as an empty panel.
 */
using System;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.GUI.Components
{
    public class ImageListBoxItem
    {
        private SQLFile thumbnailFile;
        private SQLFile pictureFile;
        public Boolean Selected;

        /// <summary>
        /// Either argument may be null.
        /// </summary>
        public ImageListBoxItem(SQLFile thumbnailFile, SQLFile pictureFile)
        {
            this.thumbnailFile = thumbnailFile;
            this.pictureFile = pictureFile;
        }

        public SQLFile ThumbnailFile
        {
            get
            {
                return thumbnailFile;
            }
            set
            {
                thumbnailFile = value;
            }
        }

        public SQLFile PictureFile
        {
            get
            {
                return pictureFile;
            }
            set
            {
                pictureFile = value;
            }
        }
    }
}
