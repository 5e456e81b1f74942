/*
 * A clickable UI entry showing one stored ShopItem's sprite, name and nonzero mood effects. When
 * clicked, it asks its chest to take the item out and then destroys itself. The chest sets both
 * the item and the back-reference after instantiating the entry.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;
using Sirenix.OdinInspector;

public class StorageItemDisplay : MonoBehaviour
{
    public StorageChest m_StorageChest;
    [Required]
    [FormerlySerializedAs("m_Name")]
    public TMP_Text m_NameField;

    [Required]
    public TMP_Text m_Effects;

    ShopItem _item;
    StringBuilder _stringBuilder = new StringBuilder();

    void Awake()
    {
        Button button = GetComponent<Button>();
        if(button == null)
        {
            Debug.LogError("StroageItemDisplay missing Button component.", this);
        }
        // This wires the click to OnClicked. It relies on a Button on this same GameObject.
        button.onClick.AddListener(OnClicked);
        
    }
    public void SetShopItem(ShopItem item)
    {
        _item = item;
        var img = GetComponent<Image>();
        img.sprite = _item.UISprite;
        m_NameField.text = item.objname;

        // The index into effects is cast to EMoods to label each line. Values close to zero are
        // skipped, and positives get a plus sign: 2.5 shows as "+2.5" and -1 as "-1".
        for (int i = 0; i < item.effects.Length; i++)
        {
            var f = item.effects[i];
            var str = f >= 0 ? $"+{f}" : $"{f}";
            if (!Mathf.Approximately(f, 0))
            {
                _stringBuilder.AppendLine($"{(EMoods)i} {str}");
            }
        }

        m_Effects.text = _stringBuilder.ToString();
    }

    void OnClicked()
    {
        // If the chest throws because the item is no longer stored, the Destroy below does not
        // run.
        m_StorageChest.TakeOut(_item);
        Destroy(gameObject);
    }
}
