/*
 * Extension helpers that find OpenXml elements around a starting element by climbing to its
 * top-level block under the Body (or Document) and then walking that block's siblings.
 * FindParentInBody is the shared first step: FindElementsBefore, FindElementsNear and both
 * FindElementsAfter overloads begin at the block it returns. They scan each visited sibling's
 * descendants with Descendants() in document order and also test the sibling itself. The iterator
 * versions yield while the caller enumerates, so no work happens until enumeration starts.
 * GetDocument and FindSelfOrFirstAncestor answer upward questions from the ancestor chain alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using D = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

using C = DocumentFormat.OpenXml.Drawing.Charts;
using CD = DocumentFormat.OpenXml.Drawing.ChartDrawing;

namespace Valvobex.Atlas.DocXEngine.Extensions
{
    public static class OpenXmlElementExtensions
    {
        /// <summary>
        /// The element itself when it is a T, else its nearest T ancestor; null when there is none.
        /// </summary>
        public static T FindSelfOrFirstAncestor<T>(this OpenXmlElement element) where T : OpenXmlElement
        {
            // Ancestors<T>() starts at the parent, so the `as T` test is what lets an element that
            // is already a T return itself.
            return element as T ?? element.Ancestors<T>().FirstOrDefault();
        }

        /// <summary>
        /// Method to return the parent that is in the Body with a document
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static OpenXmlElement FindParentInBody(this OpenXmlElement t)
        {
            // Climbs the parent chain and returns the child directly under the Body or Document.
            // For example, a Run in a Paragraph in the Body gives the Paragraph, and a Run inside
            // a table cell gives the whole Table. A Body passed in returns itself, because its
            // parent is the Document.
            var currentParent = t;

            var parent = t.Parent;

            while (true)
            {
                // When no Body or Document is reached, the original element is returned, not the
                // highest ancestor reached. A detached element is therefore treated as its own
                // top-level block.
                if (parent == null)
                    return t;

                if (parent is Body)
                    return currentParent;

                if (parent is Document)
                    return currentParent;

                currentParent = parent;

                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Visits the root block first, then each preceding sibling, nearest first, via
        /// PreviousSibling. For each block, matching descendants are yielded before the block
        /// itself. The root block's descendants are all included, whether they sit before or after
        /// start. No de-duplication is done.
        /// </summary>
        public static IEnumerable<T> FindElementsBefore<T>(this OpenXmlElement start) where T : class
        {
            // find items before, starting at the start element's body root
            OpenXmlElement elementBefore = start.FindParentInBody();

            while (elementBefore != null)
            {
                IEnumerable<OpenXmlElement> beforeElements = elementBefore.Descendants();

                if (beforeElements != null)
                {
                    foreach (OpenXmlElement beforeElement in beforeElements)
                    {
                        T beforeTypeElement = beforeElement as T;
                        // With the T : class constraint, these comparisons are reference
                        // comparisons, so only the start instance itself is excluded.
                        if (beforeTypeElement != null && beforeTypeElement != start)
                        {
                            yield return beforeTypeElement;
                        }
                    }
                }

                T typedBeforeElement = elementBefore as T;
                if (typedBeforeElement != null && typedBeforeElement != start)
                {
                    yield return typedBeforeElement;
                }

                elementBefore = elementBefore.PreviousSibling();
            }
        }

        /// <summary>
        /// Expands outward from the root block, alternating between the forward and backward
        /// cursors. Both cursors begin on the root block. With blocks A, B, C and start inside B,
        /// the visit order is B, B again (adds nothing new), C, A, and then enumeration ends. Once
        /// one side runs out, the other side is taken every turn until both are null.
        /// </summary>
        public static IEnumerable<T> FindElementsNear<T>(this OpenXmlElement start) where T : class
        {
            // Because this is an iterator method, the exception is raised on the first MoveNext,
            // not at the call.
            if (start == null) throw new InvalidOperationException("Start element cannot be null");

            OpenXmlElement startBodyRoot = start.FindParentInBody();

            OpenXmlElement elementAfter = startBodyRoot;
            OpenXmlElement elementBefore = startBodyRoot;

            var foundItems = new List<T>();

            OpenXmlElement currentSibling = startBodyRoot;
            var alternateSiblings = true;

            while (true)
            {
                currentSibling = null;

                // Picks the forward cursor on alternate turns, or whenever the backward cursor is
                // exhausted. Otherwise it falls back to the backward cursor.
                if ((alternateSiblings || elementBefore == null) && elementAfter != null)
                    currentSibling = elementAfter;
                else
                {
                    if (elementBefore != null)
                        currentSibling = elementBefore;
                }

                if (currentSibling == null)
                    yield break;

                // find near elements if they aren't found already
                IEnumerable<OpenXmlElement> nearElements = currentSibling.Descendants();

                if (nearElements != null)
                {
                    foreach (OpenXmlElement nearElement in nearElements)
                    {
                        T nearTypeElement = nearElement as T;
                        // The found list is needed because the root block is visited by both
                        // cursors. Without it, every match inside the root block would be yielded
                        // twice.
                        if (nearTypeElement != null && nearTypeElement != start && !foundItems.Contains(nearTypeElement))
                        {
                            foundItems.Add(nearTypeElement);

                            yield return nearTypeElement;
                        }
                    }
                }

                T typedCurrentSibling = currentSibling as T;
                if (typedCurrentSibling != null && typedCurrentSibling != start && !foundItems.Contains(typedCurrentSibling))
                {
                    foundItems.Add(typedCurrentSibling);

                    yield return typedCurrentSibling;
                }

                // This must use the same condition as the selection above, so that the cursor
                // advanced is the one just visited.
                if ((alternateSiblings || elementBefore == null) && elementAfter != null)
                    elementAfter = elementAfter.NextSibling();
                else
                {
                    if (elementBefore != null)
                        elementBefore = elementBefore.PreviousSibling();
                }

                alternateSiblings = !alternateSiblings;
            }
        }

        /// <summary>
        /// Walks forward from the root block through its following siblings. A descendant is
        /// yielded only after start has been seen in document order. As with the other iterators,
        /// the null check only fires once enumeration begins.
        /// </summary>
        public static IEnumerable<T> FindElementsAfter<T>(this OpenXmlElement start) where T : class
        {
            if (start == null) throw new InvalidOperationException("Start element cannot be null");

            bool wasStartFound = false;

            OpenXmlElement startBodyRoot = start.FindParentInBody();

            OpenXmlElement element = startBodyRoot;

            List<T> foundList = new List<T>();

            do
            {
                // If I own the start to come back
                T typedRootElement = element as T;
                // This test does not depend on wasStartFound, so the root block is yielded when it
                // is a T even though it contains start. For example, with T = Paragraph and start
                // a Run in P1, P1 comes back first, then P2 and the paragraphs after it. In later
                // blocks, the block comes before its own descendants.
                if (typedRootElement != null && typedRootElement != start && !foundList.Contains(typedRootElement))
                {
                    foundList.Add(typedRootElement);

                    yield return typedRootElement;
                }

                // Get any inner items
                IEnumerable<OpenXmlElement> descendants = element.Descendants();

                if (descendants != null)
                {
                    foreach (OpenXmlElement descendant in descendants)
                    {
                        if (descendant == start)
                            wasStartFound = true;

                        T typedDescendant = descendant as T;

                        if (typedDescendant != null && typedDescendant != start)
                        {
                            if (wasStartFound && !foundList.Contains(typedDescendant))
                            {
                                foundList.Add(typedDescendant);

                                yield return typedDescendant;
                            }
                        }
                    }
                }

                // Covers the case where start is itself the top-level block. It has no descendants
                // equal to itself, so the flag is set here before its later siblings are scanned.
                if (element == start)
                    wasStartFound = true;

                T typedRootItem = element as T;

                if (typedRootItem != null && typedRootItem != start)
                {
                    // The found list stops a block already yielded at the top of the loop from
                    // being yielded a second time.
                    if (wasStartFound && !foundList.Contains(typedRootItem))
                    {
                        foundList.Add(typedRootItem);

                        yield return typedRootItem;
                    }
                }

                element = element.NextSibling();

            } while (element != null);
        }

        /// <summary>
        /// Eager, bounded variant. It collects T elements that come after start and before end in
        /// document order, and end itself is never included. Unlike the iterator, it does not
        /// de-duplicate, and a containing block is added only after start has been seen.
        /// </summary>
        public static List<T> FindElementsAfter<T>(this OpenXmlElement start, OpenXmlElement end) where T : class
        {
            // This method is not an iterator, so both null checks throw at the call itself.
            if (start == null)
                throw new InvalidOperationException("Start element cannot be null");

            if (end == null)
                throw new InvalidOperationException("End element cannot be null");

            bool wasStartFound = false;
            
            List<T> foundList = new List<T>();
 
            OpenXmlElement startBodyRoot = start.FindParentInBody();

            OpenXmlElement element = startBodyRoot;

            var endWasFound = false;

            // iterate on the starting element's most outer parent's sibling
            // keep going until we find the end node or we run out of nodes
            do
            {
                // Get any inner items
                IEnumerable<OpenXmlElement> descendants = element.Descendants();

                if (descendants != null)
                {
                    foreach (OpenXmlElement descendant in descendants)
                    {
                        // End is tested before start. If end equals start or precedes it, the loop
                        // stops before the flag is set and the list comes back empty.
                        if (descendant == end)
                        {
                            endWasFound = true;
                            // Leaving here skips the block-level test below, so the block that
                            // contains end is not added even when it is a T.
                            break;
                        }

                        if (descendant == start)
                            wasStartFound = true;

                        T typedDescendant = descendant as T;

                        if (typedDescendant != null && typedDescendant != start)
                        {
                            if (wasStartFound)
                            {
                                foundList.Add(typedDescendant);
                            }
                        }
                    }
                }

                // if we found one better break out
                if (endWasFound)
                    break;

                // we might have hit the end, so check one last time before we break
                if (element == start)
                    wasStartFound = true;

                T typedRootItem = element as T;

                if (typedRootItem != null && typedRootItem != start)
                {
                    if (wasStartFound)
                    {
                        foundList.Add(typedRootItem);
                    }
                }

                // If end is one of the top-level siblings, the loop condition stops before that
                // block is scanned. If end is never met, the walk runs to the last sibling.
                element = element.NextSibling();

            } while (element != null && element != end);

            // if our root object is of the same type do the check one more time
            T rootItem = start as T;

            if (rootItem != null)
            {
                int rootIndex = foundList.IndexOf(rootItem);

                // check for -1 not found 
                if (rootIndex > -1)
                {
                    // last layers will find stuff from above layers, so we are going to grab the index 
                    // of the last one found and pop off anything before it
                    for (int i = 0; i < rootIndex + 1; i++)
                    {
                        // Removing index 0 rootIndex + 1 times drops every entry up to and
                        // including the one at rootIndex. For example, rootIndex 2 removes three
                        // items.
                        foundList.RemoveAt(0);
                    }
                }
            }

            return foundList;
        }

        /// <summary>
        /// Helper method to return the Document whose Body contains this OpenXmlElement.
        /// </summary>
        /// <param name="element">Element we are getting the parent Document for.</param>
        /// <returns>Document that holds the Body containing the current OpenXmlElement, or null</returns>
        public static Document GetDocument(this OpenXmlElement element)
        {
            // Ancestors<Body>() excludes the element itself, so calling this on a Body returns
            // null. It also returns null for any element outside a Body, or when the Body's parent
            // is not a Document.
            var body = element.Ancestors<Body>().FirstOrDefault();

            if (body == null)
                return null;

            var document = body.Parent as Document;

            if (document == null)
                return null;

            return document;
        }
    }
}
