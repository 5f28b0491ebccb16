/*
 * Package picker view. Start fills the content area with package buttons, wires the close button
 * and reports an event through Server. Each button is instantiated from a prefab, parented under
 * mButtonContent and given its row and column, from which it positions itself and picks its
 * package.
 */
using UnityEngine;
using UnityEngine.UI;
using PrivaTix;
using BranoLio;
using BrameTo;
using DG.Tweening;
using SuperScrollView;

public class TTEmojiPackageView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;
    [SerializeField]
    private Transform mButtonContent;
    [SerializeField]
    private Image mBgImage;
    // Use this for initialization
    void Awake()
    {
    }

    void Start()
    {
        InitEmojiButtons();
        mCloseButton.onClick.AddListener(() =>
        {
            TTWindowController.CloseView(TTViewNameConst.TT_EMOJI_PACKAGE_VIEW);
        });

        Server.Instance.ReportEvent("emoji_package");
    }

    private void InitEmojiButtons()
    {
        int max_package_count =8;
        int button_count = 0;
        // Rows and columns run from 1 to 3, but the cap of 8 stops the loop at r=3, c=3 (count 9),
        // so buttons 1 to 8 are built; the break exits only the inner loop, and the outer loop
        // then ends.
        for (int r = 1; r < 4; r++)
        {
            for (int c = 1; c < 4; c++)
            {
                button_count++;
                if (button_count > max_package_count)
                {
                    break;
                }
                GameObject button_object = Instantiate(Resources.Load("Prefabs/View/EmojiPackageView/EmojiPackage")) as GameObject;
                button_object.transform.SetParent(mButtonContent);
                button_object.GetComponent<EmojiPackageButton>().InitButton(r, c);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {


    }
}
