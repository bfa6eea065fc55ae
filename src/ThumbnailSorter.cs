/*
 * Reorders the direct child thumbnails of this object by file date, capture date or filename, and
 * lights the checkmark object for the chosen option while clearing the others. The static list
 * sorters define each ordering. The instance sort methods collect the children's ImageDrariTec
 * components, sort a copy, reverse it for descending, and write the result back as sibling
 * indices. Other members list the thumbnails, clear every checkmark, or pass select-all to a child
 * ImageSelector.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ThumbnailSorter : MonoBehaviour
{
    public GameObject dateAscCheck;
    public GameObject dateDescCheck;
    public GameObject captureDateAscCheck;
    public GameObject captureDateDescCheck;
    public GameObject nameAscCheck;
    public GameObject nameDescCheck;

    /// <summary>
    /// The capture-date checkmarks are optional: each is toggled only when it has been assigned.
    /// </summary>
    private void setCaptureDateSortOrderCheckmark(bool ascending, bool descending)
    {
        if (captureDateAscCheck != null)
        {
            captureDateAscCheck.SetActive(ascending);
        }

        if (captureDateDescCheck != null)
        {
            captureDateDescCheck.SetActive(descending);
        }
    }

    /// <summary>
    /// Capture-date counterpart of the public SortByDate overload; images without a valid capture
    /// date fall back to their file date.
    /// </summary>
    public void SortByCaptureDate(bool ascending)
    {
        SortByDate(ascending, true);
    }

    public static void SortImageListByDate(List<ImageDrariTec> images, bool useCaptureDate = false)
    {
        // Orders by effective date, then by filename ignoring case, then by full URL ordinal, so
        // images with different URLs never compare equal and the unstable List.Sort gives the same
        // order on every call.
        images.Sort(
            delegate(ImageDrariTec x, ImageDrariTec y)
            {
                DateTime dateX = GetEffectiveDateTime(x, useCaptureDate);
                DateTime dateY = GetEffectiveDateTime(y, useCaptureDate);
                int dateComparison = DateTime.Compare(dateX, dateY);
                if (dateComparison != 0)
                {
                    return dateComparison;
                }
                string nameX = AlbumCommon.getFilenameFromFilenameWithPath(x.imageURL);
                string nameY = AlbumCommon.getFilenameFromFilenameWithPath(y.imageURL);
                int nameComparison = string.Compare(nameX, nameY, StringComparison.OrdinalIgnoreCase);
                if (nameComparison != 0)
                {
                    return nameComparison;
                }
                return string.Compare(x.imageURL, y.imageURL, StringComparison.Ordinal);
            }
        );
    }

    private void SortByDate(bool ascending, bool useCaptureDate)
    {
        List<ImageDrariTec> imagesList = new List<ImageDrariTec>();

        for (int i = 0; i < transform.childCount; i++)
        {
            imagesList.Add(transform.GetChild(i).GetComponent<ImageDrariTec>());
        }

        List<ImageDrariTec> imagesListSorted = new List<ImageDrariTec>(imagesList);

        SortImageListByDate(imagesListSorted, useCaptureDate);

        // Descending is the exact reverse of ascending, so the tie-breaks flip too: two images
        // with the same date named a.jpg and b.jpg come out b.jpg first.
        if (!ascending)
        {
            imagesListSorted.Reverse();
        }

        // Each call moves one child into slot i while earlier slots already hold sorted items, so
        // the hierarchy ends in list order. Children C,A,B sorted to A,B,C: A to 0 gives A,C,B; B
        // to 1 gives A,B,C; C to 2 changes nothing.
        for (int i = 0; i < imagesListSorted.Count; i++)
        {
            imagesListSorted[i].transform.SetSiblingIndex(i);
        }

        // A file-date sort lights only the plain date pair and a capture-date sort only the
        // capture pair; the name marks are always cleared.
        if (ascending)
        {
            dateAscCheck.SetActive(!useCaptureDate);
            dateDescCheck.SetActive(false);
            setCaptureDateSortOrderCheckmark(useCaptureDate, false);
        }
        else
        {
            dateAscCheck.SetActive(false);
            dateDescCheck.SetActive(!useCaptureDate);
            setCaptureDateSortOrderCheckmark(false, useCaptureDate);
        }

        nameDescCheck.SetActive(false);
        nameAscCheck.SetActive(false);
    }

    public static void SortImageListByFilename(List<ImageDrariTec> images)
    {
        images.Sort(
            delegate(ImageDrariTec x, ImageDrariTec y)
            {
                string nameX = AlbumCommon.getFilenameFromFilenameWithPath(x.imageURL);
                string nameY = AlbumCommon.getFilenameFromFilenameWithPath(y.imageURL);
                // There is no tie-breaker here, so names equal apart from case compare equal and
                // List.Sort may leave them in either order.
                return string.Compare(nameX, nameY, StringComparison.OrdinalIgnoreCase);
            }
        );
    }

    private static bool TryGetDate(ImageDrariTec image, out DateTime dateTime)
    {
        dateTime = new DateTime();
        // A year, month or day below 1 means no capture date; returning false makes the caller
        // fall back to the file date.
        if ((image.captureTimeYear < 1) || (image.captureTimeMonth < 1) || (image.captureTimeDay < 1))
        {
            return false;
        }

        // Negative time parts become 0, so hour -1 gives midnight. Values that are too large, such
        // as hour 25 or February 30, make the constructor throw ArgumentOutOfRangeException, which
        // is reported as false.
        int hour = (image.captureTimeHour >= 0) ? image.captureTimeHour : 0;
        int minute = (image.captureTimeMinute >= 0) ? image.captureTimeMinute : 0;
        int second = (image.captureTimeSecond >= 0) ? image.captureTimeSecond : 0;

        try
        {
            dateTime = new DateTime(
                image.captureTimeYear,
                image.captureTimeMonth,
                image.captureTimeDay,
                hour,
                minute,
                second,
                DateTimeKind.Unspecified);

            return true;
        }
        catch (ArgumentOutOfRangeException)
        {
            return false;
        }
    }

    /// <summary>
    /// During a capture-date sort, images with a capture date and images that fall back to their
    /// file date are compared on the same timeline.
    /// </summary>
    private static DateTime GetEffectiveDateTime(ImageDrariTec image, bool useCaptureDate)
    {
        DateTime capturedDate;
        return (useCaptureDate && TryGetDate(image, out capturedDate)) ?
            capturedDate : FileHelper.getFileDate(image.imageURL);
    }

    /// <summary>
    /// Returns one entry per direct child in the current sibling order; a child lacking the
    /// component contributes a null entry.
    /// </summary>
    public List<ImageDrariTec> GetImageDrariTecsList()
    {
        List<ImageDrariTec> imageList = new List<ImageDrariTec>();
        for (int i = 0; i < transform.childCount; i++)
        {
            imageList.Add(transform.GetChild(i).GetComponent<ImageDrariTec>());
        }

        return imageList;
    }

    /// <summary>
    /// GetComponentInChildren searches this object first, then its descendants.
    /// </summary>
    public void SelectAllChildrenThumbnails()
    {
        ImageSelector selector = GetComponentInChildren<ImageSelector>();
        selector.SelectAll();
    }

    /// <summary>
    /// Leaves no sort option marked.
    /// </summary>
    public void resetSortingCheckmarksAndBools()
    {
        dateAscCheck.SetActive(false);
        dateDescCheck.SetActive(false);
        setCaptureDateSortOrderCheckmark(false, false);
        nameDescCheck.SetActive(false);
        nameAscCheck.SetActive(false);
    }

    public ImageDrariTec[] GetImageDrariTecsArray()
    {
        // Unlike GetImageDrariTecsList, this also finds components on this object and on deeper
        // descendants, and it skips children that have none.
        return transform.GetComponentsInChildren<ImageDrariTec>();
    }

    public void SortName(bool ascending)
    {
        List<ImageDrariTec> imagesList = new List<ImageDrariTec>();

        for (int i = 0; i < transform.childCount; i++)
        {
            imagesList.Add(transform.GetChild(i).GetComponent<ImageDrariTec>());
        }

        List<ImageDrariTec> imagesListSorted = new List<ImageDrariTec>(imagesList);

        SortImageListByFilename(imagesListSorted);

        if (!ascending)
        {
            imagesListSorted.Reverse();
        }

        // Each sorted item is matched back to the original list by imageURL equality, and that
        // child is moved into slot i, the same placement as in SortByDate.
        for (int i = 0; i < imagesListSorted.Count; i++)
        {
            string imageURL = imagesListSorted[i].imageURL;

            for (int j = 0; j < imagesList.Count; j++)
            {
                if (imagesList[j].imageURL.Equals(imageURL))
                {
                    imagesList[j].gameObject.transform.SetSiblingIndex(i);
                    break;
                }
            }
        }

        if (ascending)
        {
            nameDescCheck.SetActive(false);
            nameAscCheck.SetActive(true);
        }
        else
        {
            nameDescCheck.SetActive(true);
            nameAscCheck.SetActive(false);
        }

        dateAscCheck.SetActive(false);
        dateDescCheck.SetActive(false);
        setCaptureDateSortOrderCheckmark(false, false);
    }

    /// <summary>
    /// File-date sort; the private overload does the work with useCaptureDate false.
    /// </summary>
    public void SortByDate(bool ascending)
    {
        SortByDate(ascending, false);
    }
}
