using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Services {
    public class tPrefixTreeUnitTest : MonoBehaviour, iPrefixTreeDebugNotify {
        // just add some silly strings into a prefix tree and see what comes out
        private class tPerson {
            public tPerson(string name, string id) {
                Name = name;
                Id = id;
            }

            public string Name {
                get;
                private set;
            }

            public string Id {
                get;
                private set;
            }

            public override string ToString() {
                return string.Format("Name: {0} Id: {1}", Name, Id);
            }
        }

        // Debug scene graph creation
        object iPrefixTreeDebugNotify.fOnChildTraversed(object parent, string name) {
            GameObject childGameObject = new GameObject() {
                name = name,
                transform = { parent = ((GameObject)(parent)).transform },
            };
            return childGameObject;
        }

        /// <summary>
        /// Manual test, noddy style, but nice to check the collection types work as expected
        /// </summary>
        private void Start() {
            fPersonAdd("A", "12");
            fPersonAdd("Ab", "46");
            fPersonAdd("Ac", "0");
            fPersonAdd("Abba", "92");
            fPersonAdd("B", "100");
            fPersonAdd("Battle", "4");
            fPersonAdd("Babble", "4");
            fPersonAdd("Bubble", "4");
            fPersonAdd("Bobble", "4");
            fPersonAdd("Balloon", "4");
            fPersonAdd("Ba", "101");
            fPersonAdd("Baa", "102");
            fPersonAdd("Baaa", "103");
            fPersonAdd("B", "200");
            fPersonAdd("Ba", "4");
            fPersonAdd("Bat", "4");
            fPersonAdd("Bar", "4");

            fPersonAdd("Donkey", "12");

            fDebugBuildGameObjectTree();
        }


        #region GUI

        /// <summary>
        /// On Graphical Ui
        /// </summary>
        private void OnGUI() {
            Rect guiLabelPosition = new Rect(0, 0, 120, 20);
            GUI.Label(guiLabelPosition, "Please enter query:");

            Rect textBoxPosition = new Rect(120, 0, 200, 20);
            mQuery = GUI.TextField(textBoxPosition, mQuery);

            // sort of dirty update
            if (string.Compare(mQuery, mPrevQuery) != 0) {
                fPerformQuery(mQuery);
                mPrevQuery = mQuery;
            }

            string strResults = mResultCount.ToString();
            Rect labelPos = new Rect(0, 30, Screen.width, 20);
            GUI.Label(labelPos, "Results: " + strResults + " for query " + mPrevQuery);

            Rect labelPos2 = new Rect(0, 50, Screen.width, Screen.height);
            GUI.Label(labelPos2, mResultString);
        }

        #endregion

        // build a quick preorder traversal using unity transform hierachy
        private void fDebugBuildGameObjectTree() {
            // clean up first
            Transform[] transforms = GetComponentsInChildren<Transform>();
            foreach (Transform t in transforms) {
                if (t != transform) {
                    Destroy(t.gameObject);
                }
            }

            mPrefixTree.fDebugPreOrderTraversal(gameObject, this);
        }

        /// <summary>
        /// Always performs precache operation using Query as the key
        /// </summary>
        private void fPerformQuery(string query) {
            mResultCount = 0;
            mResultString = string.Empty;
            mSearchResults.Clear();

            mPrefixTree.fFind(query, mSearchResults);

            StringBuilder resultBuilder = new StringBuilder();
            foreach (tPerson person in mSearchResults) {
                mResultCount += 1;
                resultBuilder.Append(person);
                resultBuilder.Append("\n");
            }

            mResultString = resultBuilder.ToString();
            if (mResultCount == 0) {
                mResultString = "No Matches!";
            }
        }

        /// <summary>
        /// add a person to the test, ongoing development on the test comes out here.
        /// </summary>
        private void fPersonAdd(string name, string id) {
            tPerson tPerson = new tPerson(name, id);
            mPrefixTree.fAdd(tPerson.Name, tPerson);
        }

        private int mResultCount;
        private string mQuery = string.Empty;
        private string mPrevQuery = string.Empty;
        private string mResultString = string.Empty;

        // memory optimisation
        private List<tPerson> mSearchResults = new List<tPerson>();

        // quick test data structure
        private tPrefixTree<tPerson> mPrefixTree = new tPrefixTree<tPerson>();
    }
}
