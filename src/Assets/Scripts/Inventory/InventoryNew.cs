using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Row i of slotInfoMatrix is category i in id order. Column j is slot id j, which is also child j
/// of that category's first child, and FindSlotInUI relies on that match.
/// </summary>
public class InventoryNew : MonoBehaviour {
    [SerializeField] private Database database;
    [SerializeField] private GameObject slotPrefab;

    [SerializeField] public SlotInfo[,] slotInfoMatrix;
    [SerializeField] private int capacity;

    private InventorySetBird inventorySetBird;

    private string jsonString;

    private List<CategoryParentPanel> categoryParentsList;
    private List<HorizontalButtons> horizontalButtons;

    public PanelUseItem panelUseItem;
    public PanelGetItem panelGetItem;

    private HorizontalPanelUI horizontaPanel;

    void Start(){
        categoryParentsList = new List<CategoryParentPanel>(FindObjectsOfType<CategoryParentPanel>());
        categoryParentsList = categoryParentsList.OrderBy(x => x.id).ToList();

        inventorySetBird = GetComponent<InventorySetBird>();
        horizontalButtons = new List<HorizontalButtons>(FindObjectsOfType<HorizontalButtons>());
        horizontaPanel = GetComponentInChildren<HorizontalPanelUI>();
        
        // The saved layout is used only when an "inventory" key exists in PlayerPrefs.
        if(PlayerPrefs.HasKey("inventory")){
            StartSavedInventory();
        }
        else{
            StartEmptyInventory();
        }
    }

    /////////////Inicia o inventario vazio/////////////
    private void StartEmptyInventory(){

        // The matrix is allocated before the empty check, so with no categories it has 0 rows and
        // a later save stores 0 rows.
        slotInfoMatrix = new SlotInfo[categoryParentsList.Count, capacity];

        if(categoryParentsList.Count < 1){
            Debug.LogError("Lista de VerticalPanelParents está vazia :: LoadEmptyInventory");
            return;
        }
        
        for(int i=0; i < categoryParentsList.Count; i++){
            for(int j=0; j < capacity; j++){

                Transform myParent = categoryParentsList[i].transform.GetChild(0); //Com.GetChild(0) - const.MaskChild1 :: Selecionando MaskChild1 que está como filha de cada ParentVerticalMask
                GameObject slotObj = Instantiate(slotPrefab, myParent); //instância slotPrefab com a devida parent que recebeu do loop
                
                Slot slot = slotObj.GetComponent<Slot>(); 
                slot.SetUp(j, categoryParentsList[i].itemType); //passando id e itemType

                slot.database = database;
                
                SlotInfo infoSlot = slot.slotInfo; //recupera o slotInfo com base no que foi aplicado nele pelo método SetUp
                //Povoiar a Matrix com os SlotsInfo começando em 0,0
                slotInfoMatrix[i,j] = infoSlot;

                slot.UpdateUI();
            }
        }
        UpdateUIBtns();

    }

    /////////////Inicia o inventario salvo/////////////
    void StartSavedInventory(){
        if(categoryParentsList.Count <1){
            Debug.LogError("Lista de VerticalPanelParents está vazia :: LoadSavedInventory");
            return;
        }

        //Recupera valores de último inventário salvo
        int rows = Math.Min(PlayerPrefs.GetInt("savedRows"), categoryParentsList.Count); //Só as categorias que existem na cena
        // Key spelling must match the one written in SaveInventory.
        int columns = PlayerPrefs.GetInt("savedColuns");

        jsonString = PlayerPrefs.GetString("inventory");
        InventoryData inventory = JsonUtility.FromJson<InventoryData>(jsonString);
        
        //Criar esqueleto da matrix com os valores salvos (ainda não tem dados, apenas a base - informações dos slots)
        slotInfoMatrix = new SlotInfo[rows, columns];

        //Passa os valores de inventory para a matriz
        int l = 0;
        // The saved list is flat and row-major, so l = i * columns + j. With 4 columns, cell [1,2]
        // reads entry 6. When rows is clamped, the trailing saved rows are never read.
        for (int i = 0; i < rows; i++){
            for (int j = 0; j < columns; j++){
                slotInfoMatrix[i, j] = inventory.slotInfoList[l];
                l++;
            }
        }

        for (int i = 0; i < rows; i++){
            for (int j = 0; j < columns; j++){
                Transform myParent = categoryParentsList[i].transform.GetChild(0);
                GameObject slotObj = Instantiate(slotPrefab, myParent);
                Slot slot = slotObj.GetComponent<Slot>();
                //Tenta encontrar o item na matriz
                Item item = database.FindItemInDatabase(slotInfoMatrix[i, j].itemId);

                //Se não existe
                if(item == null){
                    //Garante que ele não tenha nada
                    slotInfoMatrix[i, j].EmptySlot();
                }
                
                //Atualiza as partes que estão definidas no prefab
                slotInfoMatrix[i, j].maxAmount = slot.slotInfo.maxAmount;
                
                // SetUp runs first, and then the saved SlotInfo replaces the one SetUp built.
                slot.SetUp(j, categoryParentsList[i].itemType);
                slot.database = database;
                // The Slot and the matrix now hold the same SlotInfo object, so later changes
                // through the matrix show up in slot.UpdateUI.
                slot.slotInfo = slotInfoMatrix[i, j];

                slot.UpdateUI();
            }
        }

        //Caso o número de categorias aumente
        if(categoryParentsList.Count > rows){
            //Amplificar a matrix em X (Mais um array)
            this.ResizeArray(ref slotInfoMatrix, categoryParentsList.Count, columns);

            //Instanciar essas novas categorias com a capacidade padrão
            for(int i = rows; i < categoryParentsList.Count; i++){
                // New rows are given the saved column count here, and the capacity block below
                // widens every row, new ones included.
                for(int j = 0; j < columns; j++){
                    Transform myParent = categoryParentsList[i].transform.GetChild(0);
                    GameObject slotObj = Instantiate(slotPrefab, myParent);
                    
                    Slot slot = slotObj.GetComponent<Slot>();
                    slot.SetUp(j, categoryParentsList[i].itemType);
                    
                    slot.database = database;
                    
                    SlotInfo infoSlot = slot.slotInfo;
                    slotInfoMatrix[i,j] = infoSlot;

                    slot.UpdateUI();
                }
            }
        }

        //Caso a capacidade aumente
        if(capacity > columns){
            //Amplificar a matrix em Y
            this.ResizeArray(ref slotInfoMatrix, categoryParentsList.Count, capacity);

            //Instanciar esses slots
            for(int i = 0; i < categoryParentsList.Count; i++){
                // New slot objects are appended after the existing children, so child index still
                // equals j.
                for(int j = columns; j < capacity; j++){
                    Transform myParent = categoryParentsList[i].transform.GetChild(0);
                    GameObject slotObj = Instantiate(slotPrefab, myParent);
                    
                    Slot slot = slotObj.GetComponent<Slot>();
                    slot.SetUp(j, categoryParentsList[i].itemType);
                    
                    slot.database = database;
                    
                    SlotInfo infoSlot = slot.slotInfo;
                    slotInfoMatrix[i,j] = infoSlot;

                    slot.UpdateUI();
                }
            }

        }
        //No final verificar ui dos botões horizontais
        UpdateUIBtns();
    }

    /////////////Métodos relacionados ao inventario/////////////
    private SlotInfo FindSuitableSlot(int itemId, Item.ItemType itemType, bool isIstackable){
        // Returns null when no category holds this type.
        int position = categoryParentsList.FindIndex(x => x.itemType == itemType);

        if(position < 0){
            return null;
        }

        for(int j=0; j < capacity; j++){
            // The first pass returns an existing stack of this item that still has room. A full
            // stack, or any copy of a non-stackable item, ends the search with null, so each item
            // occupies at most one slot per row.
            if(slotInfoMatrix[position,j].itemId == itemId && slotInfoMatrix[position,j].amount < slotInfoMatrix[position,j].maxAmount && !slotInfoMatrix[position,j].isEmpty && isIstackable){
                return slotInfoMatrix[position,j];
                
            }
            else if (slotInfoMatrix[position, j].itemId == itemId && slotInfoMatrix[position,j].amount >= slotInfoMatrix[position,j].maxAmount && !slotInfoMatrix[position,j].isEmpty && isIstackable) {
                return null;
            }
            else if (slotInfoMatrix[position,j].itemId == itemId && !isIstackable && !slotInfoMatrix[position,j].isEmpty){
                return null;
            }
        }

        // The second pass takes the first empty slot and resets it before use. It returns null
        // when the row is full.
        for(int j=0; j < capacity; j++){
            if(slotInfoMatrix[position,j].isEmpty){
                slotInfoMatrix[position,j].EmptySlot();
                return slotInfoMatrix[position,j];
            }
        }

        return null;
    }

    private Slot FindSlotInUI(SlotInfo infoSlot){
        int position = categoryParentsList.FindIndex(x => x.itemType == infoSlot.itemType);
        
        // The category's first child holds the slot objects.
        Transform panelParent = categoryParentsList[position].transform;
        Transform childPanel = panelParent.GetChild(0);

        if(!(bool)panelParent || !(bool)childPanel){ //!(bool) -> false -> Ou seja, DEVE NÃO SER NENHUM DOS DOIS; Significa que são nulos
            Debug.LogError("Nenhum panel parent retornado em FindSlotUI ou nenhum panelChild do panel category encontrado");
            return null;
        }
        
        // infoSlot.id is the column index given by SetUp and is used as the child index.
        if(infoSlot.id >= childPanel.childCount){
            print("ID " + infoSlot.id);
            Debug.Log("Não existe slotUI disponivel");
            return null;
        }

        return childPanel.GetChild(infoSlot.id).GetComponent<Slot>();
    }

    private SlotInfo FindItemInInventory(int itemId, Item.ItemType type){
        int position = categoryParentsList.FindIndex(x => x.itemType == type);
        int columns = slotInfoMatrix.GetLength(1); //Retorna o número de colunas da matriz slots
        
        // Only the row for this item type is scanned, and the first column whose itemId matches is
        // returned.
        for (int i = position; i < position+1; i++){
            for (int j = 0; j < columns; j++){
                if(slotInfoMatrix[i,j].itemId == itemId){
                    return slotInfoMatrix[i,j];
                }
            }
        }
        return null;
    }

    public void AddItem(int itemId, int qtd){
        Item item = database.FindItemInDatabase(itemId);
        if (item != null){
            SlotInfo slotInfo = FindSuitableSlot(itemId, item.itemType, item.isStackable); //Verifica se tem um slot que não tem pelo menos um item daquele

            if(slotInfo != null){
                // With maxAmount 5, amount 3 and qtd 4, only 2 are added, and the rest is dropped.
                // panelGetItem shows that clamped 2.
                qtd = Math.Min(qtd, slotInfo.maxAmount - slotInfo.amount); //Um stack não passa de maxAmount
                slotInfo.amount += qtd;
                slotInfo.itemId = itemId; //Devido a comparação apenas do itemId acima, talvez seja necessário isso aqui
                slotInfo.isEmpty = false;

                Slot slot = FindSlotInUI(slotInfo);
                
                //Caso não encontre o slot na UI
                if (slot == null) {
                    slotInfo.EmptySlot(); //Deixa o slot vazio de novo na lógica pra acontecer o ciclo de criação quando acharem algum item
                    Debug.Log("O Slot do item id " + slotInfo.itemId + " não foi encontrado");
                }
                else{ //Se encontrou o slot, atualiza a UI
                    panelUseItem.DisablePanel();
                    panelGetItem.SetPanelGetItem(item, qtd);
                    slot.UpdateUI();
                    UpdateUIBtns();
                }
            }
            else{
                Debug.Log("Nenhum panelCategory da categoria "+ item.itemType + " foi encontrado");
            }
        }
        else{
            Debug.Log("O item de id:" + itemId + " não foi encontrado no Database para a adição");
        }
    }

    public void RemoveItem(int itemId){
        Item item = database.FindItemInDatabase(itemId);
        if (item != null){
            SlotInfo slotInfo = FindItemInInventory(itemId, item.itemType);

            if(slotInfo != null){
                // The last unit empties the slot instead of leaving it with amount 0.
                if(slotInfo.amount == 1){
                    slotInfo.EmptySlot();
                }
                else{
                    slotInfo.amount -= 1;
                }

                Slot slot = FindSlotInUI(slotInfo);

                if(slot != null) {
                    slot.UpdateUI();
                    UpdateUIBtns();
                }
                else{
                    Debug.Log("O Slot não foi encontrado para a diminuição do item id " + slotInfo.itemId);
                }
                
            }
            else{
                Debug.Log("O item de id " + item.itemId + " solicitado a ser excluído não foi encontrado no Inventario");
            }
        }
        else{
            Debug.Log("O item de id:" + itemId + " não foi encontrado no Database para a exclusão");
        }
    }


    public void UseItem(int itemId){
        // One unit is taken from the inventory before the equip coroutine starts. The coroutine is
        // started on inventorySetBird, so it runs with that component's lifetime.
        RemoveItem(itemId);

        //Passa item para InventorySetBird.cs
        inventorySetBird.StartCoroutine("EquipBird", itemId);
        
        panelUseItem.DisablePanel();
    }

    public void StartPanelUseItem(int itemId){
        // The use panel cannot open while an equipped item is still waiting for its bird to fly,
        // or when no birds remain.
        if(inventorySetBird.ItemInUse || GameManager.instance.AllBirdsDie()){
            return;
        }

        panelGetItem.DisableParent();
        panelUseItem.SetPanelUseItem(itemId);
        // 999 closes every category panel.
        horizontaPanel.OpenPanel(999);
    }

    private void UpdateUIBtns(){
        foreach (HorizontalButtons horizontalButton in horizontalButtons) {
            horizontalButton.UpdateUI();
        }
    }

    /* Add Optional Test */
    [ContextMenu("TestAdd - ItemId 1")]
    public void Potionblue(){
        AddItem(1,3);
    }

    [ContextMenu("Leviosa - ItemId 6")]
    public void Leviosa(){
        AddItem(6,3);
    }

    [ContextMenu("Bombardium - ItemId 5")]
    public void Bombard(){
        AddItem(5,3);
    }

    [ContextMenu("Test Save")]
    /* Save Optional Test */
    public void TestSave(){
        SaveInventory();
    }

    
    /* Save when quit */
    private void OnApplicationQuit(){
        // The inventory is written to PlayerPrefs when the application quits.
        SaveInventory();
    }

    /// <summary>
    /// newCoNum is the new row count and newRoNum the new column count; both must be at least the
    /// old sizes. Array.Copy treats the 2D arrays as flat and row-major, so old row pos goes to the
    /// start of new row pos. Growing a 2x3 array to 3x5 copies flat 3..5 to flat 5..7.
    /// </summary>
    void ResizeArray<T>(ref T[,] original, int newCoNum, int newRoNum){
        var newArray = new T[newCoNum, newRoNum];
        int columnCount = original.GetLength(1);
        int columnCount2 = newRoNum;
        for (int i = original.GetUpperBound(0), pos = 0; pos <= i; pos++)
            Array.Copy(original, pos * columnCount, newArray, pos * columnCount2, columnCount);
        original = newArray;
    }

    //Save inventory
    [Serializable]
    private struct InventoryData{
        public List<SlotInfo> slotInfoList;
    }

    //Converter as informações
    public void SaveInventory(){
        InventoryData inventory;
        inventory = new InventoryData();
        // JsonUtility serializes only the flat list, so the dimensions are stored under separate
        // keys to rebuild the matrix.
        int categoryLength = slotInfoMatrix.GetLength(0);
        int capacityLength = slotInfoMatrix.GetLength(1);
        
        inventory.slotInfoList = new List<SlotInfo>();
        for(int i = 0; i < categoryLength; i++){
            for(int j = 0; j < capacityLength; j++){
                inventory.slotInfoList.Add(slotInfoMatrix[i, j]);
            }
        }

        PlayerPrefs.SetInt("savedRows", categoryLength);
        PlayerPrefs.SetInt("savedColuns", capacityLength);

        jsonString = JsonUtility.ToJson(inventory);
        PlayerPrefs.SetString("inventory", jsonString);
    }
}
